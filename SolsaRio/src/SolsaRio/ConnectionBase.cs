/*
 * Serves as the base for device connections: it holds the PPKSettings and forwards progress
 * messages to the EventService, tagged with the settings' serial number. The file-storage methods
 * throw NotSupportedException unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using CalnoBex;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Interfaces;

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

        internal void ShowProgress(string info, Int32 perc = 0, MsgType msgType = MsgType.Info)
        {
            // CFG is read here and is not checked in the constructor, so a connection built with
            // null settings fails only when progress is first reported.
            _eventService.RaiseShowProgress(CFG.SerialNumber, info, perc, msgType);
        }

        #region File storage
        // Synchronous file access of a storage-backed connection (SDConnection); the device link
        // works through its own asynchronous methods instead.

        protected virtual byte[] ReadData(FileIDS fileID, out string error) => throw new NotSupportedException();

        protected virtual List<RubiconFileInfo> GetFilesList(ushort from, ushort to) => throw new NotSupportedException();

        protected virtual string WriteConfiguration(IFilepackable filepack) => throw new NotSupportedException();

        protected virtual string RemoveConfiguration(FileIDS fileID) => throw new NotSupportedException();
        #endregion
    }
}
