using System;
using System.Threading;
using SolsaRio.Data;
using SolsaRio.Enums;
using RunModule;
using RunModule.Protocol;
using SolsaRio.SNIDs;

namespace SolsaRio.TransportNamespace
{
    /// <summary>
    /// Объект для работы с выбранным типом связи.
    /// </summary>
    internal class Transport : IDisposable
    {
        #region private Fields
        /// <summary>
        /// RubiconTransport объект,
        /// Заполненный интерфейс к транспортному уровню.
        /// </summary>
        private readonly RubiconTransport _rbcTransport;
  #endregion

        #region Internal properties

        /// <summary>
        /// Параметры для установления связи, протокола и.т.д
        /// в зависимости от типа выбранной связи.
        /// </summary>
        public object ConnectionParams { get; set; }

        /// <summary>
        /// Возвращает тип используемой связи.
        /// </summary>
        public ConnectionKind ConnectionType { get; }

        /// <summary>
        /// Устанавливает или возвращает серийный номер устройства.
        /// </summary>
        public ushort Serial { get; internal set; }

        /// <summary>
        /// Cлово состояния устройства.
        /// </summary>
        public StateWord STATE_WORD { get; internal set; }

        /// <summary>
        /// Указывает на то что, связь создана и активна..
        /// </summary>
        public bool IsConnected => _rbcTransport != null && _rbcTransport.IsReady;
        #endregion

        #region Internal events

        /// <summary>
        /// Событие, возникающее при успешном установлении соединения.
        /// </summary>
        internal event Action ChanelOpened;

        /// <summary>
        /// Событие, возникающее при закрытии соединения.
        /// </summary>
        internal event Action ChanelClosed;

        /// <summary>
        /// Событие, возникающее при ошибке установления соединения.
        /// </summary>
        internal event Action<ConnectionFailType> ChanelFailed;

        /// <summary>
        /// Событие, возникающее при изменении слова состояня устройства.
        /// </summary>
        internal event Action<StateWord> WordStateChanged;
        #endregion

        private readonly object _lock = new object();

        #region constructor
        /// <summary>
        /// Конструктор, принимает серийный номер, 
        /// вид соединения и объект типа ConnectionParams,
        /// хранящий параметры связи.
        /// </summary>
        public Transport(ushort serial,
            ConnectionKind connectionType,
            object connectionParams)
        {
            Serial = serial;
            ConnectionType = connectionType;
            switch (ConnectionType)
            {
                case ConnectionKind.RS485:
                // Only RS485 and Ethernet create a transport; any other kind leaves _rbcTransport
                // null, and the subscriptions below then throw NullReferenceException.
                _rbcTransport = new RubiconRs();
                break;
                case ConnectionKind.Ethernet:
                _rbcTransport = new RubiconEthernet();
                break;
            }
            // These subscriptions are undone in Dispose, so the same handler set must stay paired
            // there.
            _rbcTransport.OnChannelOpened +=
                _ethernet_OnChannelOpened;
            _rbcTransport.OnChannelClosed +=
                _ethernet_OnChannelClosed;
            _rbcTransport.OnChannelFailed +=
                _ethernet_OnChannelFailed;
            ConnectionParams = connectionParams;
        }
        #endregion

        #region Control methods

        /// <summary>
        /// Метод, созданющий соединение
        /// </summary>
        internal void Connect()
        {
            // Restart receives the current ConnectionParams, so params changed after construction
            // take effect on the next Connect.
            _rbcTransport.Restart(ConnectionParams);
            // A new polling thread starts on every Connect; calling Connect twice without
            // Disconnect leaves the earlier thread running and unreferenced.
            listenStateWord();
        }

        /// <summary>
        /// Метод, закрывающий соединение.
        /// </summary>
        internal void Disconnect()
        {
            try
            {
                // Stop failures are swallowed so the polling thread below is still stopped.
                _rbcTransport?.Stop();
            }
            catch
            {
                // ignored
            }

            if (_listen_thread == null)
            {
                return;
            }

            // Thread.Abort raises ThreadAbortException inside listen, which may be waiting on
            // _lock or inside the transport call at that moment.
            _listen_thread.Abort();
            _listen_thread = null;
        }

        Thread _listen_thread;
        /// <summary>
        /// Starts the background loop that polls GET_STATE so WordStateChanged fires even when no
        /// other command is sent.
        /// </summary>
        void listenStateWord()
        {
          _listen_thread = new Thread(listen);
          _listen_thread.Start();
        }

        void listen(object obj)
        {
          // Loops until aborted by Disconnect; there is no other exit.
          while (true)
          {
            ResponsePacket resp = doBaseCommand(Commands.GET_STATE);
            // doBaseCommand has already updated STATE_WORD and raised the event for this response,
            // so this comparison is normally equal and does not raise a second event.
            if (resp != null && resp.State != STATE_WORD)
            {
              STATE_WORD = resp.State;
              WordStateChanged?.Invoke(STATE_WORD);
            }
            // Poll period is 100 ms, roughly ten GET_STATE requests per second, each competing
            // with user commands for _lock.
            Thread.Sleep(100);
          }
        }

#endregion

        #region Events Handlers

        /// <summary>
        /// Обработчик соьытия успешной установки соединения.
        /// </summary>
        private void _ethernet_OnChannelOpened(object sender,
            ChannelEventArgs e)
        {
            ChanelOpened?.Invoke();
        }

        /// <summary>
        /// Обработчик события закрытия соединения. 
        /// </summary>
        private void _ethernet_OnChannelClosed(object sender,
            ChannelEventArgs e)
        {
            ChanelClosed?.Invoke();
        }

        /// <summary>
        /// Обработчик события, связанного с ошибкой установки соединения.
        /// </summary>
        private void _ethernet_OnChannelFailed(object sender,
            ChannelEventArgs e)
        {
            // Every channel failure is reported as PortBusy regardless of what ChannelEventArgs
            // carries.
            ChanelFailed?.Invoke(ConnectionFailType.PortBusy);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Отправляет на устройство команду определённой формы.
        /// </summary>
        private ResponsePacket doBaseCommand(Commands command,
            params byte[] packet)
        {
            RequestPacket request = new RequestPacket(Serial, command, packet);
            ResponsePacket response = null;
            lock(_lock)
            {
              try {
                  response = _rbcTransport.DoCommandSync(request, false);
                  // Any response, not only GET_STATE, carries the state word, so each reply
                  // updates STATE_WORD and raises WordStateChanged when it differs.
                  if (response != null && STATE_WORD != response.State) {
                      STATE_WORD = response.State;
                      // The event is raised while _lock is held; a handler that sends a command
                      // from another thread waiting on this one would deadlock.
                      WordStateChanged?.Invoke(STATE_WORD);
                  }
              }
              catch
              {
                // ignored
              }
            }
            return response;
        }

        /// <summary>
        /// Осуществляет запрос на получение версии устройства.
        /// </summary>
        internal ResponsePacket GetVersion()
        {
            return doBaseCommand(Commands.GET_VERSION);
        }

        /// <summary>
        /// Осуществляет запрос на чтение системного времени устройства.
        /// </summary>
        internal ResponsePacket GetSystemTime(byte[] packet)
        {
            // Reading and setting time share RTC_WORK; the payload alone selects the operation.
            return doBaseCommand(Commands.RTC_WORK, packet);
        }

        /// <summary>
        /// Осуществляет запрос на чтение базы пользователей.
        /// </summary>
        internal ResponsePacket ReadUser(byte[] packet)
        {
            // Read, write and delete of users all use Commands.USER; the caller's packet decides
            // the operation.
            return doBaseCommand(Commands.USER, packet);
        }

        /// <summary>
        /// Осуществляет запрос на изменение системного времени устройства.
        /// </summary>
        internal ResponsePacket SetSystemTime(byte[] packet)
        {
            return doBaseCommand(Commands.RTC_WORK, packet);
        }

        internal ResponsePacket WriteUser(byte[] packet)
        {
            return doBaseCommand(Commands.USER, packet);
        }

        /// <summary>
        /// Осуществляет запрос на чтение события по номеру.
        /// </summary>
        public ResponsePacket GetEvents(byte[] packet)
        {
            return doBaseCommand(Commands.GET_EVENTS, packet);
        }

        /// <summary>
        /// Осуществляет отправку команды на устройство.
        /// </summary>
        public ResponsePacket SendCommand(byte[] packet)
        {
            return doBaseCommand(Commands.CONTROL, packet);
        }

        /// <summary>
        /// Осуществляет запрос на получение текущих состояний устройств,
        /// если они изменились.
        /// </summary>
        public ResponsePacket GetNewStatuses(byte[] request)
        {
            return doBaseCommand(Commands.NEW_STATUS, request);
        }

        /// <summary>
        /// Осуществляет запрос на получение текущих состояний устройств
        /// безотносительно их изменения.
        /// </summary>
        public ResponsePacket GetStatuses(byte[] request)
        {
            return doBaseCommand(Commands.GET_STATUS, request);
        }


        internal ResponsePacket DeleteUser(byte[] packet)
        {
            return doBaseCommand(Commands.USER, packet);
        }

        /// <summary>
        /// Осуществляет запрос на создание файла.
        /// </summary>
        public ResponsePacket CreateFile(byte[] packet)
        {
            return doBaseCommand(Commands.CREATE_FILE, packet);
        }

        /// <summary>
        /// Осуществляет запрос на удаление файла.
        /// </summary>
        public ResponsePacket RemoveFile(byte[] packet)
        {
            return doBaseCommand(Commands.REMOVE_FILE, packet);
        }

        internal ResponsePacket ReadFile(byte[] packet)
        {
            return doBaseCommand(Commands.READ_FILE, packet);
        }

        internal ResponsePacket ReadFileList(byte[] packet)
        {
            return doBaseCommand(Commands.FILE_LIST, packet);
        }

        internal ResponsePacket GetAUSerials(byte[] packet)
        {
            return doBaseCommand(Commands.AS_REQUEST, packet);
        }

        internal ResponsePacket RieltaStartBind(byte[] tmpStop)
        {
            // Start bind, stop bind, remove and erase all send WIRELESS; the packet decides which
            // action runs.
            return doBaseCommand(Commands.WIRELESS, tmpStop);
        }

        internal ResponsePacket RieltaStopBind(byte[] packet)
        {
            return doBaseCommand(Commands.WIRELESS, packet);
        }

        internal ResponsePacket RieltaRemove(byte[] packet)
        {
            return doBaseCommand(Commands.WIRELESS, packet);
        }

        internal ResponsePacket RieltaErase(byte[] packet)
        {
            return doBaseCommand(Commands.WIRELESS, packet);
        }

        internal ResponsePacket ChangeFindingMode(bool mode, SNID obj,
          ushort userId, byte[] addition)
        {
            // Layout: bytes 0-5 object SNID, 6-7 command code low byte first, 8-9 userId, then
            // optional addition from byte 10.
            CMDCODE finding = mode ? CMDCODE.FIND_ON : CMDCODE.FIND_OFF;
            byte[] buffer = new byte[10 + (addition?.Length ?? 0)];
            // Copies 6 bytes starting at obj.Index, so obj.Data must have at least Index+6 bytes.
            Array.Copy(obj.Data, obj.Index, buffer, 0, 6);
            buffer[6] = (byte) finding;
            buffer[7] = (byte) ((ushort) finding >> 8);
            // BitConverter uses machine byte order, little-endian on the usual .NET platforms,
            // matching bytes 6-7.
            BitConverter.GetBytes(userId).CopyTo(buffer, 8);
            addition?.CopyTo(buffer, 10);
            return doBaseCommand(Commands.CONTROL, buffer);
        }

        /// <summary>
        /// Only detaches handlers; it neither stops the transport nor the polling thread, so
        /// Disconnect should be called first.
        /// </summary>
        public void Dispose()
        {
            _rbcTransport.OnChannelClosed -= _ethernet_OnChannelClosed;
            _rbcTransport.OnChannelFailed -= _ethernet_OnChannelFailed;
            _rbcTransport.OnChannelOpened -= _ethernet_OnChannelOpened;
        }

        public ResponsePacket GetState()
        {
            return doBaseCommand(Commands.GET_STATE);
        }

        public ResponsePacket GetNedDeviceVersion(byte[] packet)
        {
            return doBaseCommand(Commands.GET_SU_VERSION, packet);
        }
        #endregion
    }
}
