using System;
using SolsaRio.Configurations;
using SolsaRio.Enums;

namespace SolsaRio
{
    public abstract class ConnectionBase
    {
        public PPKSettings CFG { get; internal set; }

        private readonly EventService _eventService = EventService.GetEventService();

        protected ConnectionBase(PPKSettings cfg)
        {
            CFG = cfg;
        }

        /// <summary>
        /// Progress is tagged with this controller's serial number. CFG must be set before this is
        /// called.
        /// </summary>
        internal void ShowProgress(string info, Int32 perc = 0, MsgType msgType = MsgType.Info)
        {
            _eventService.RaiseShowProgress(CFG.SerialNumber, info, perc, msgType);
        }
    }
}
