using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RequestStructs;
using SolsaRio.SNIDs;

namespace SolsaRio.Tests
{
    /// <summary>
    /// What the library's EventService raises for one panel (by serial number), queued so that a
    /// test can wait for it.
    /// </summary>
    internal sealed class PanelEvents : IDisposable
    {
        private readonly EventService _service = EventService.GetEventService();
        private readonly ulong _serial;

        public PanelEvents(ulong serial)
        {
            _serial = serial;
            _service.OnConnected += onConnected;
            _service.OnDisconnected += onDisconnected;
            _service.OnNewStatuses += onNewStatuses;
            _service.OnNewLogEvent += onNewLogEvent;
            _service.OnNewSerialsFinded += onNewSerials;
            _service.FindStateChanged += onFindStateChanged;
        }

        public BlockingCollection<(string version, string time)> Connected { get; } = new BlockingCollection<(string, string)>();
        public BlockingCollection<string> Disconnected { get; } = new BlockingCollection<string>();
        /// <summary>Statuses carry no panel serial: all of them.</summary>
        public BlockingCollection<RequestedStatus> Statuses { get; } = new BlockingCollection<RequestedStatus>();
        public BlockingCollection<LogEvent> LogEvents { get; } = new BlockingCollection<LogEvent>();
        public BlockingCollection<List<SNID>> Serials { get; } = new BlockingCollection<List<SNID>>();
        public BlockingCollection<bool> FindStates { get; } = new BlockingCollection<bool>();

        /// <summary>
        /// The first queued item that matches (those before it are dropped), waiting up to timeout ms
        /// on a pool thread: a test continues on the library's command thread after an await, and
        /// blocking there would hold up the library's polling.
        /// </summary>
        public Task<T> Next<T>(BlockingCollection<T> queue, Func<T, bool> match, int timeout) => Task.Run(() => take(queue, match, timeout));

        private T take<T>(BlockingCollection<T> queue, Func<T, bool> match, int timeout)
        {
            var end = Environment.TickCount + timeout;
            while (queue.TryTake(out var item, Math.Max(0, end - Environment.TickCount)))
            {
                if (match(item))
                    return item;
            }
            throw new TimeoutException($"Панель {_serial}: нет ожидаемого события за {timeout} мс");
        }

        public void Dispose()
        {
            _service.OnConnected -= onConnected;
            _service.OnDisconnected -= onDisconnected;
            _service.OnNewStatuses -= onNewStatuses;
            _service.OnNewLogEvent -= onNewLogEvent;
            _service.OnNewSerialsFinded -= onNewSerials;
            _service.FindStateChanged -= onFindStateChanged;
        }

        private void onConnected(ulong sn, string version, string time)
        {
            if (sn == _serial)
                Connected.Add((version, time));
        }

        private void onDisconnected(ulong sn, string info)
        {
            if (sn == _serial)
                Disconnected.Add(info);
        }

        private void onNewStatuses(IEnumerable<RequestedStatus> statuses)
        {
            foreach (var status in statuses)
                Statuses.Add(status);
        }

        private void onNewLogEvent(LogEvent logEvent)
        {
            if (logEvent.DeviceID == _serial)
                LogEvents.Add(logEvent);
        }

        private void onNewSerials(ulong sn, GetSerialsResponce found)
        {
            if (sn == _serial)
                Serials.Add(found.Serials.ToList());
        }

        private void onFindStateChanged(bool running, ulong sn)
        {
            if (sn == _serial)
                FindStates.Add(running);
        }
    }
}
