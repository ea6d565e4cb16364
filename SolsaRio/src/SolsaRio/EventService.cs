/*
 * Gives the library one process-wide hub of events: the first GetEventService call creates the
 * single instance and later calls return it. Code inside the assembly reports connections,
 * disconnections, device searches, log entries, statuses, serial lists, progress and system info
 * through the internal methods. Each of those methods invokes exactly one public event, so
 * subscribers only ever attach to the public events.
 */
using System;
using System.Collections.Generic;
using RequestStructs;
using SolsaRio.Enums;

namespace SolsaRio
{
    public class EventService
    {
        /// <summary>
        /// Holds the only instance; because it is static, every subscribed handler stays reachable
        /// until it unsubscribes.
        /// </summary>
        private static EventService _eventService;

        public static EventService GetEventService()
        {
            return _eventService ?? (_eventService = new EventService());
        }

        /// <summary>
        /// Private, so instances come only from GetEventService.
        /// </summary>
        private EventService()
        {
        }

        public event Action<ulong, string, string> OnConnected;
        public event Action<ulong, string> OnDisconnected;
        public event Action<bool, ulong> FindStateChanged;
        public event Action<LogEvent> OnNewLogEvent;
        public event Action<IEnumerable<RequestedStatus>> OnNewStatuses;
        public event Action<ulong, GetSerialsResponce> OnNewSerialsFinded;
        public event Action<ulong, string, int, MsgType> ShowProgress;
        public event Action<ulong, bool> OnMultiHost;
        public event Action<ulong, string> OnRaiseSystemInfo;

        internal void RaiseDisconnected(ulong id, string info = null)
        {
            // The null-conditional call makes raising a no-op when nobody is subscribed; handlers
            // run synchronously on the raising thread.
            OnDisconnected?.Invoke(id, info);
        }

        internal void RaiseConnected(ulong sn, string versionInfo, string time)
        {
            OnConnected?.Invoke(sn, versionInfo, time);
        }

        internal void OnMultihost(ulong sn, bool multiHost)
        {
            OnMultiHost?.Invoke(sn, multiHost);
        }

        internal void SystemInfo(ulong sn, string info)
        {
            OnRaiseSystemInfo?.Invoke(sn, info);
        }

        internal void RaiseNewSerials(ulong sn, GetSerialsResponce getSerials)
        {
            OnNewSerialsFinded?.Invoke(sn, getSerials);
        }

        internal void RaiseNewLogEvent(LogEvent logEvent)
        {
            OnNewLogEvent?.Invoke(logEvent);
        }

        internal void RaiseNewStatuses(IEnumerable<RequestedStatus> statuses)
        {
            OnNewStatuses?.Invoke(statuses);
        }

        internal void RaiseShowProgress(ulong sn, string info, int percent, MsgType type = MsgType.Info)
        {
            ShowProgress?.Invoke(sn, info, percent, type);
        }

        /// <summary>
        /// Search start and search finish share FindStateChanged and are told apart by its flag:
        /// true here, false in SearchAUFinished.
        /// </summary>
        internal void StartSearchAU(ulong sn)
        {
            FindStateChanged?.Invoke(true, sn);
        }

        internal void SearchAUFinished(ulong sn)
        {
            FindStateChanged?.Invoke(false, sn);
        }
    }
}
