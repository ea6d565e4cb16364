using System;

namespace RubiconConfigurator.UI.Models.Objects
{
    /// <summary>
    /// Класс блока KD2STD для дерева устройств
    /// </summary>
    sealed class KD2StdVM : RubiconVisualObjectBase
    {
        /// <summary>
        /// A new block starts with the disconnected image until it gets another one.
        /// </summary>
        const string _disconnectedImg = @"PpkDisconnected.png";
        public override bool CanDelete => true;
        public override Guid PPKId { get; }
        public override AdditionalParamsManager AdditionalParamsManager { get; }

        public KD2StdVM() : base()
        {
            Name = @"КД2";
            Img = _disconnectedImg;
        }
    }
}
