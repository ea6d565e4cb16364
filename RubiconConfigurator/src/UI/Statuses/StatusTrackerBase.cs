/*
 * Turns a device's extended status into what its tree node shows. Setting Status runs the
 * subclass's GetImage, GetHint and GetInfo in that order and stores their results in the node's
 * Img, Hint and StatusInfo, so RubiconObject must be set before Status is assigned.
 */
using Prism.Mvvm;
using SolsaRio.Data;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects.SU;

namespace RubiconConfigurator.UI.Statuses
{
    internal abstract class StatusTrackerBase<T> : BindableBase where T : RubiconVisualObjectBase
    {
        RequestStructs.ExtendedStatus _status;

        public T RubiconObject { get; set; }
        public ERRORCODE ErrorCode { get; set; }

        internal RequestStructs.ExtendedStatus Status
        {
            get => _status;
            set
            {
                _status = value;
                RubiconObject.Img = GetImage();
                RubiconObject.Hint = GetHint();
                RubiconObject.StatusInfo = GetInfo();
            }
        }


        protected StatusTrackerBase(T visualObject)
        {
            RubiconObject = visualObject;
        }

        protected abstract string GetImage();

        protected abstract string GetHint();

        protected abstract string GetInfo();
    }
}
