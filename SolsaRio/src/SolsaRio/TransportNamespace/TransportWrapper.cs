/*
 * Manages one connection to a device over a serial or network transport chosen in Init, polls it
 * from a background loop and turns its replies into event-service notifications. Init must run
 * before Connect, which restarts the transport and starts the loop. The loop first does a
 * handshake, a version check and a clock read, then polls the state word every two seconds and
 * follows its flags to fetch device serials, statuses and log events. Every request, whether from
 * the loop or from outside callers, goes through doBaseCommandAsync, which queues it for a single
 * runner that sends commands one at a time on the thread pool.
 */
using SolsaRio.Configurations;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.ReguestResponce;
using SolsaRio.SNIDs;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using RequestStructs;
using RunModule;
using RunModule.Protocol;

namespace SolsaRio.TransportNamespace
{
    class TransportWrapper:IDisposable {
        private readonly object _lock = new object();
        /// <summary>
        /// Position in the device event log for the next GetEvents request; opening the channel
        /// resets it to 1, and parseEvents advances it from each reply.
        /// </summary>
        private int _eventIndex = -1;
        private IPPKTransport _rbcTransport = null;
        private readonly EventService _eventService = EventService.GetEventService();
        private Thread _listenThread = null;
        private object _connectionParams;
        private PPKSettings _ppkCfg;
        private bool _listenAlive = false;
        /// <summary>
        /// Pending requests paired with the completion source their caller awaits;
        /// doBaseCommandAsync fills it and startCmdRunner drains it in FIFO order.
        /// </summary>
        private readonly ConcurrentQueue<Tuple<PPKRequest, TaskCompletionSource<PPKResponse>>> _cmdQueue =
                new ConcurrentQueue<Tuple<PPKRequest, TaskCompletionSource<PPKResponse>>>();
        /// <summary>
        /// Counts commands queued but not yet finished; going from 0 to 1 starts a runner, and the
        /// runner exits when its decrement brings the count back to 0.
        /// </summary>
        private int _cmdCount;

        /// <summary>
        /// Pin and ConnectionType read the stored settings, so they throw NullReferenceException
        /// until Init has run.
        /// </summary>
        internal uint Pin=> _ppkCfg.RootPin;
        internal ConnectionKind ConnectionType => _ppkCfg.ConnectionType;

        /// <summary>
        /// Set by Init from the configured serial number cast to ushort; it goes into every
        /// PPKRequest and is passed with event-service notifications.
        /// </summary>
        internal ushort Serial { get; private set; }

        /// <summary>
        /// Last state word reported by the device, overwritten by the command runner after every
        /// non-null reply and also by listen and getSerials.
        /// </summary>
        public StateWord STATE_WORD { get; private set; }
        public bool Ready => _rbcTransport != null && _rbcTransport.IsReady;
        /// <summary>
        /// Follows the transport's channel events and Disconnect; it is separate from the local
        /// flag in listen that records whether the handshake has been done.
        /// </summary>
        public bool Connected { get; private set; }

        /// <summary>
        /// Detaches the handlers of any previous transport before creating the new one; an
        /// unsupported ConnectionKind throws ArgumentOutOfRangeException after the old transport
        /// has already been dropped.
        /// </summary>
        public void Init( PPKSettings ppkCfg, object connectionParams) {
            _ppkCfg = ppkCfg;
            this.Serial =(ushort)_ppkCfg.SerialNumber;

            if (_rbcTransport != null) {
                _rbcTransport.OnChannelOpened -= this._ethernet_OnChannelOpened;
                _rbcTransport.OnChannelClosed -= this._ethernet_OnChannelClosed;
                _rbcTransport.OnChannelFailed -= this._ethernet_OnChannelFailed;
                _rbcTransport = null;
            }
            switch (this.ConnectionType) {
                case ConnectionKind.Serial:
                    _rbcTransport = new PPKSerialTransport();
                    break;
                case ConnectionKind.Ethernet:
                    _rbcTransport = new PPKNetworkTransport();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();

            }
            _rbcTransport.OnChannelOpened += this._ethernet_OnChannelOpened;
            _rbcTransport.OnChannelClosed += this._ethernet_OnChannelClosed;
            _rbcTransport.OnChannelFailed += this._ethernet_OnChannelFailed;

            _connectionParams = connectionParams;
        }

        /// <summary>
        /// When listen calls this to recover, _listenAlive is already true, so only the transport
        /// restart takes effect and the running loop carries on.
        /// </summary>
        internal void Connect() {
            _rbcTransport.Restart(_connectionParams);
            startListen();
        }

        /// <summary>
        /// Clears _listenAlive so the loop exits at its next check, then stops the transport and
        /// reports the disconnection with a null message, whereas the channel handlers pass text.
        /// </summary>
        internal void Disconnect() {
                Connected = false;
                stopListen();
                _rbcTransport.Stop();
                _eventService.RaiseDisconnected(this.Serial, null);
        }

        private void startListen() {
            if (_listenAlive)
                return;
            _listenAlive=true;
            _listenThread = new Thread(listen);
            _listenThread.Start();
        }

        /// <summary>
        /// Only clears the flag; the loop sees it after its current delay or command finishes.
        /// </summary>
        private void stopListen() {
            if(_listenThread!=null)
                _listenAlive=false;
            _listenThread = null;
        }
        /// <summary>
        /// Because this async void method is started on a new Thread, that thread runs it only up
        /// to the first pending await; the rest continues on thread-pool threads.
        /// </summary>
        private async void listen() {
            bool connected = false;
            bool multiHostInformed = false;
            while (_listenAlive) {
                // Transport not ready: forget the handshake state and look again a second later
                // without sending anything.
                if (!_rbcTransport.IsReady) {
                    if (connected)
                        connected = false;
                    await Task.Delay(1000);
                    continue;
                }

                if (!connected) {
                    // A failed handshake only waits and retries; unlike the later steps, it does
                    // not restart the transport.
                    var response = await HandShake(RunModule.Utils.CalcHandshakeData(Pin, 0).ToArray());
                    if (response == null || response.ReturnCode != ReturnCodes.RESULT_OK) {
                        await Task.Delay(1000);
                        continue;
                    }
                    var versionResponce = await GetVersion();
                    if (versionResponce == null || versionResponce.ReturnCode != ReturnCodes.RESULT_OK) {
                        // Restarts the transport and redoes the whole handshake sequence a second
                        // later.
                        if (_listenAlive)
                            Connect();
                        await Task.Delay(1000);
                        continue;
                    }
                    // The two request bytes are sent as given; the reply data holds the device
                    // time as a UInt32 starting at byte 2, which is read below.
                    var dtResponce = await GetSystemTime(new byte[] { 5, 1 });
                    if (dtResponce==null || dtResponce.ReturnCode != ReturnCodes.RESULT_OK) {
                        if (_listenAlive)
                            Connect();
                        await Task.Delay(1000);
                        continue;
                    }
                    FirmwareVersion ver = new FirmwareVersion(versionResponce.Data.ToArray());
                    // An Unknown configured version, or any mismatch with the device's base
                    // version, ends the loop for good: _listenAlive is cleared and the method
                    // returns without stopping the transport.
                    if (_ppkCfg.PPKVersion == PPKType.Unknown || _ppkCfg.PPKVersion != ver.BaseVersion) {
                        _eventService.SystemInfo(this.Serial,
                            "Версия прибора " + SolsaRio.Extensions.Extensions.GetString(ver.BaseVersion) +
                            " не совпадает с версией в конфигураторе " + SolsaRio.Extensions.Extensions.GetString(_ppkCfg.PPKVersion));
                        _listenAlive = false;
                        return;
                    }
                    var pcTime=Configurations.CalendarAndTimeZones.Clock.UnpackTime( BitConverter.ToUInt32(dtResponce.Data.ToArray(),2));
                    connected=true;
                    _eventService.RaiseConnected(Serial, ver.ToString(), pcTime.ToString("G"));
                }
                else {
                    // Once connected, each cycle sends one GetState; a failure clears connected,
                    // so the next pass restarts the transport and redoes the handshake.
                    var stateResponse = await GetState();
                    if (stateResponse == null || stateResponse.ReturnCode != ReturnCodes.RESULT_OK) {
                        connected = false;
                        if (_listenAlive)
                            Connect();
                        await Task.Delay(1000);
                        continue;
                    }
                    // The flags are handled in a fixed order (serials, multi-host, statuses,
                    // events); any failed fetch restarts the connection and skips the remaining
                    // steps for this cycle.
                    STATE_WORD = stateResponse.State;
                    if (STATE_WORD.HasFlag(StateWord.SERIAL_SEARCH_RUNNING))
                        if (!await getSerials()) {
                            connected = false;
                            if (_listenAlive)
                                Connect();
                            await Task.Delay(1000);
                            continue;
                        }
                    // MULTI_IP being set is reported on every poll, while its absence is reported
                    // only once until MULTI_IP is seen again.
                    if (STATE_WORD.HasFlag(StateWord.MULTI_IP)) {
                        _eventService.OnMultihost(Serial,true);
                        multiHostInformed = false;
                    } else if(!multiHostInformed) {
                        multiHostInformed = true;
                        _eventService.OnMultihost(Serial,false);
                    }

                    if (STATE_WORD.HasFlag(StateWord.NEW_STATUSES))
                        if (!await parseStatuses()) {
                            connected = false;
                            if (_listenAlive)
                                Connect();
                            await Task.Delay(1000);
                            continue;
                        }
                    if (STATE_WORD.HasFlag(StateWord.PROTOCOL))
                        if (!await parseEvents()) {
                            connected = false;
                            if (_listenAlive)
                                Connect();
                            await Task.Delay(1000);
                            continue;
                        }


                    // Two seconds between polls when all is well; failure paths wait one second.
                    await Task.Delay(2000);
                }
            }
        }

        /// <summary>
        /// Each new channel starts log reading again from event index 1.
        /// </summary>
        private void _ethernet_OnChannelOpened(object sender, ChannelEventArgs e) {
            Connected = true;
            _eventIndex = 1;
        }

        private void _ethernet_OnChannelClosed(object sender, ChannelEventArgs e) {
             Connected = false;
            _eventService.RaiseDisconnected(this.Serial,"Ошибка подключения. Связь отсутствует");
        }

        private void _ethernet_OnChannelFailed(object sender, ChannelEventArgs e) {
            Connected = false;
            _eventService.RaiseDisconnected(this.Serial, "Ошибка на линии");
        }

        /// <summary>
        /// Pages through device serials, using the last serial of each page as the cursor. The
        /// first request sends uint.MaxValue; if a page ends with serial 0x1234, the next request
        /// sends 0x1234. StartSearchAU and SearchAUFinished bracket the loop on every exit path.
        /// </summary>
        private async Task<bool> getSerials() {
            _eventService.StartSearchAU(Serial);
            uint sAddress = uint.MaxValue;
            ReturnCodes trCode = ReturnCodes.ERROR;
            while (_listenAlive) {
                var response = await GetAUSerials(BitConverter.GetBytes(sAddress));
                if (response == null) {
                    trCode = ReturnCodes.ERROR;
                    break;
                }
                byte[] data = response.Data.ToArray();
                STATE_WORD = response.State;
                trCode = response.ReturnCode;
                // An empty reply or an empty page stops the search, and success then depends on
                // the last return code, so RESULT_OK with no data still counts as success.
                if (data.Length == 0)
                    break;
                GetSerialsResponce resp = new GetSerialsResponce(data);
                if (resp.Count == 0)
                    break;
                sAddress = resp.Serials[resp.Count-1].SerialNumber;
                _eventService.RaiseNewSerials(Serial,resp);
                if(trCode==ReturnCodes.ENDOFOBJECTLIST)
                    break;
            }
            _eventService.SearchAUFinished(this.Serial);
            // A null reply, any other code, or a loop that never ran because _listenAlive was
            // already false gives false, which makes listen restart the transport.
            return trCode == ReturnCodes.RESULT_OK || trCode == ReturnCodes.ENDOFOBJECTLIST;
        }

        /// <summary>
        /// Reads log records one at a time, each reply supplying the index for the next request,
        /// until the device answers NONEWPROTOCOLRECORDS. The index in that reply's first four
        /// bytes is kept for the next poll.
        /// </summary>
        private async Task<bool> parseEvents() {
            while (_listenAlive) {
                var response = await GetEvents(BitConverter.GetBytes(_eventIndex));
                if (response == null) {
                    return false;
                }
                ReturnCodes trCode = response.ReturnCode;
                if (trCode == ReturnCodes.NONEWPROTOCOLRECORDS) {
                    _eventIndex = (int)BitConverter.ToUInt32(response.Data.ToArray(), 0);
                    break;
                } else if (trCode != ReturnCodes.RESULT_OK) {
                    return false;
                }
                LogEventRecord logEvent = new LogEventRecord(response.Data.ToArray());
                _eventIndex = logEvent.EventIndex;
                // Each record is stamped with this device's serial before it is raised.
                logEvent.Event.DeviceID = this.Serial;
                _eventService.RaiseNewLogEvent(logEvent.Event);
            }
            return true;
        }
        /// <summary>
        /// Requests status pages by a sequence byte that starts at 0 on every call and then takes
        /// the Sequence of the previous reply. NONEWPROTOCOLRECORDS or ENDOFOBJECTLIST ends with
        /// success, and any other code except RESULT_OK ends with failure.
        /// </summary>
        private async Task<bool> parseStatuses() {
            byte seq = 0;
            while (_listenAlive) {
                var response = await GetNewStatuses(new byte[] { seq }); ;
                if (response == null) {
                    return false;
                }
                if (response.ReturnCode == ReturnCodes.NONEWPROTOCOLRECORDS || response.ReturnCode == ReturnCodes.ENDOFOBJECTLIST) {
                    return true;
                }
                var data = response.Data.ToArray();
                if (response.ReturnCode != ReturnCodes.RESULT_OK) {
                    return false;
                }
                var logRecord = new RequestedStatusReply(data);
                seq = logRecord.Sequence;
                _eventService.RaiseNewStatuses(logRecord.Statuses);
            }
            return true;
        }

        /// <summary>
        /// Each wrapper sends its payload under a fixed command code. Several wrappers share a code
        /// (USER for reading, writing and deleting users, WIRELESS for the four Rielta methods,
        /// RTC_WORK for getting and setting time), so only the payload tells the device which
        /// operation is meant.
        /// </summary>
        internal Task<PPKResponse> GetVersion() => doBaseCommandAsync(Commands.GET_VERSION,Array.Empty<byte>());
        
        internal Task<PPKResponse> GetSystemTime(byte[] packet) => doBaseCommandAsync(Commands.RTC_WORK,packet);
        
        internal Task<PPKResponse> ReadUser(byte[] packet) => doBaseCommandAsync(Commands.USER,packet);
       
        internal Task<PPKResponse> SetSystemTime(byte[] packet) => doBaseCommandAsync(Commands.RTC_WORK,packet);
         
        internal Task<PPKResponse> WriteUser(byte[] packet) => doBaseCommandAsync(Commands.USER, packet);
        
        internal Task<PPKResponse> GetEvents(byte[] packet) => doBaseCommandAsync(Commands.GET_EVENTS, packet);
        
        internal Task<PPKResponse> SendCommand(byte[] packet) => doBaseCommandAsync(Commands.CONTROL, packet);
       
        internal Task<PPKResponse> GetNewStatuses(byte[] request) => doBaseCommandAsync(Commands.NEW_STATUS, request);
        
        internal Task<PPKResponse> GetStatuses(byte[] request) => doBaseCommandAsync(Commands.GET_STATUS, request);
        
        internal Task<PPKResponse> DeleteUser(byte[] packet) => doBaseCommandAsync(Commands.USER, packet);

        internal Task<PPKResponse> CreateFile(byte[] packet) => doBaseCommandAsync(Commands.CREATE_FILE, packet);

        internal Task<PPKResponse> RemoveFile(byte[] packet) => doBaseCommandAsync(Commands.REMOVE_FILE, packet);
       
        internal Task<PPKResponse> ReadFile(byte[] packet) => doBaseCommandAsync(Commands.READ_FILE, packet);
        
        internal Task<PPKResponse> ReadFileList(byte[] packet) => doBaseCommandAsync(Commands.FILE_LIST, packet);
        
        internal Task<PPKResponse> GetAUSerials(byte[] packet) => doBaseCommandAsync(Commands.AS_REQUEST, packet);

        internal Task<PPKResponse> RieltaStartBind(byte[] tmpStop) => doBaseCommandAsync(Commands.WIRELESS, tmpStop);

        internal Task<PPKResponse> RieltaStopBind(byte[] packet) => doBaseCommandAsync(Commands.WIRELESS, packet);

        internal Task<PPKResponse> RieltaRemove(byte[] packet) => doBaseCommandAsync(Commands.WIRELESS, packet);

        internal Task<PPKResponse> RieltaErase(byte[] packet) => doBaseCommandAsync(Commands.WIRELESS, packet);

        /// <summary>
        /// Builds the CONTROL payload by hand: bytes 0-5 are the SNID copied from its buffer
        /// offset, bytes 6-7 the FIND_ON or FIND_OFF code low byte first, bytes 8-9 the user id in
        /// BitConverter order, and any addition from byte 10. A 3-byte addition gives a 13-byte
        /// packet.
        /// </summary>
        internal Task<PPKResponse> ChangeFindingMode(bool mode,SNID obj,ushort userId,byte[] addition) {
            var cmdCode = mode ? CMDCODE.FIND_ON : CMDCODE.FIND_OFF;
            byte[] data = new byte[10 + (addition == null ? 0 : addition.Length)];
            Array.Copy(obj.Data, obj.Index, data, 0, SNID.Length);
            data[6] = (byte)cmdCode;
            data[7] = (byte)((int)cmdCode >> 8);
            BitConverter.GetBytes(userId).CopyTo(data, 8);
            if (addition != null)
                addition.CopyTo(data, 10);
            return doBaseCommandAsync(Commands.CONTROL, data);
        }

        internal Task<PPKResponse> StartSearchingAU(SNID snid, ushort userId) {
            // Builds the FIND_ON control payload through SendCommandRequest rather than by hand,
            // passing uint.MaxValue as the last argument.
            SendCommandRequest request = new SendCommandRequest(snid,CMDCODE.FIND_ON,userId,uint.MaxValue);
            return doBaseCommandAsync(Commands.CONTROL,request.RequestData);
        }

        internal Task<PPKResponse> GetState() => doBaseCommandAsync(Commands.GET_STATE, Array.Empty<byte>());

        internal Task<PPKResponse> GetNedDeviceVersion(byte[] packet) => doBaseCommandAsync(Commands.KD2_CMD_STORE_ASYNC, packet);
        internal Task<PPKResponse> HandShake(byte[] packet) => doBaseCommandAsync(Commands.SYNC, packet);
        



        /// <summary>
        /// The request is queued with its completion source, and only the caller whose increment
        /// takes _cmdCount from 0 to 1 starts the runner; later callers rely on that runner to
        /// reach their entry. The awaited result is null when the transport returned nothing or
        /// threw, so callers must check for null, as listen does.
        /// </summary>
        private async Task<PPKResponse> doBaseCommandAsync(Commands command, params byte[] packet) {
            PPKRequest request = new PPKRequest(Serial,command,packet);
            TaskCompletionSource<PPKResponse> tcs=new TaskCompletionSource<PPKResponse>();
            _cmdQueue.Enqueue(Tuple.Create(request,tcs));
            if (Interlocked.Increment(ref _cmdCount) == 1)
                startCmdRunner().ContinueWith(t => { Trace.TraceError(t.Exception?.Message); },
                    TaskContinuationOptions.OnlyOnFaulted);
            return await tcs.Task;
        }
        private async Task startCmdRunner() {
            // Moves the rest of the runner onto a thread-pool thread, so the caller that started
            // it is not blocked by the synchronous transport call.
            await Task.Run((() => { })).ConfigureAwait(false);
            // Makes one pass per counted command and stops when the decrement returns 0. A command
            // enqueued after that takes the count from 0 to 1 and starts a fresh runner, so only
            // one runner sends at a time.
            do {
                if (_cmdQueue.TryDequeue(out var tuple)){
                    PPKResponse response = null;
                    try {
                        response = _rbcTransport.DoCommandSync(tuple.Item1, false);
                        if (response != null)
                            STATE_WORD = response.State;
                    }
                    catch (Exception) {

                    }
                    // Completes the caller's task even after a transport exception, in which case
                    // the result is null.
                    tuple.Item2.SetResult(response);
                    
                }
            } while (Interlocked.Decrement(ref _cmdCount)>0);
        }

        #region IDisposable
        /// <summary>
        /// Disconnect runs when the channel is open; otherwise the listener and the transport are
        /// stopped. Handlers are detached either way, and using the object after this throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose() {
            if (Connected)
                Disconnect();
            else {
                stopListen();
                _rbcTransport.Stop();
            }
            _rbcTransport.OnChannelClosed -= this._ethernet_OnChannelClosed;
            _rbcTransport.OnChannelFailed -= this._ethernet_OnChannelFailed;
            _rbcTransport.OnChannelOpened -= this._ethernet_OnChannelOpened;
            _rbcTransport = null;
        }
        #endregion IDisposable
    }

}
