/*
 * Keeps a TCP link to the panel device and runs requests over it. Restart stops any previous
 * session, then starts a thread that binds and connects the socket, retrying every second until it
 * connects or Stop clears _connectFlag. doCommandSync runs on the caller's thread. It stamps the
 * request with the current transaction number, polls the socket every 50 ms and accepts only a
 * parsed response whose command and transaction number match. A short read, any exception or three
 * timed-out attempts mark the channel not ready, restart the connection and return null. _socket,
 * _isReady and _transactionNumber are shared by the connection thread and the callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RunModule
{
    /// <summary>
    /// Передача данных с сетевым прибором.
    /// </summary>
    internal class PPKNetworkTransport : BaseTransport<PPKRequest, PPKNetworkResponse>, IPPKTransport
    {
        /// <summary>
        /// Сокет.
        /// </summary>
        private Socket _socket;

        /// <summary>
        /// Логический поток подключения.
        /// </summary>
        private Thread _connectionThread;

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        private EthernetParams _connectionParams;

        /// <summary>
        /// true, если выполняется подключение.
        /// </summary>
        private bool _connectFlag;

        /// <summary>
        /// Номер транзакции.
        /// </summary>
        private ushort _transactionNumber;

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal PPKNetworkTransport() { }

        /// <summary>
        /// Остановка.
        /// </summary>
        public override void Stop()
        {
            // A null _isReady counts as unknown, so the connect loop reports the first failure of
            // the next session even if the last state was already false.
            _isReady = null;
            // Clearing the flag lets the connect loop end at its next check. Join allows one
            // second, which is about one retry pause, before the thread is aborted.
            _connectFlag = false;
            if (_connectionThread != null && _connectionThread.IsAlive &&
                !_connectionThread.Join(1000))
            {
                _connectionThread.Abort();
            }
            _connectionThread = null;

            // The socket is closed only after the connect thread has finished or been aborted, so
            // that thread is no longer using it.
            if (_socket != null)
            {
                _socket.Close();
            }
            // Each new session numbers its transactions from 0 again.
            _transactionNumber = 0;
            _socket = null;
        }

        /// <summary>
        /// Перезапуск, используется для переподключения.
        /// </summary>
        public override void Restart(object connectionParams)
        {
            // Stopping first means only one connect thread and one socket exist at a time.
            Stop();

            _transactionNumber = 0;
            _connectFlag = true;
            _connectionThread = new Thread(connectProc);
            // Any argument that is not EthernetParams arrives as null, and connectProc then
            // returns without creating a socket.
            _connectionThread.Start(connectionParams as EthernetParams);
        }

        /// <summary>
        /// Подключение.
        /// </summary>
        private void connectProc(object data)
        {
            // Параметры подключения.
            _connectionParams = data as EthernetParams;
            // With no parameters the thread ends at once and _isReady stays null.
            if (_connectionParams == null)
            {
                return;
            }

            // Сокет.
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // A socket can be bound only once, so this flag keeps later retries after a failed
            // Connect from binding again.
            var isBound = false;

            // Цикл подключения.
            while (_connectFlag)
            {
                try
                {
                    // Привязываем сокет.
                    if (!isBound)
                    {
                        // The configured local address and port are used only when PCIp is not
                        // null and is not IPAddress.Any, Broadcast, Loopback or None. Otherwise
                        // the socket binds to any local address.
                        if (_connectionParams.PCIp != null && _connectionParams.PCIp != IPAddress.Any
                            && _connectionParams.PCIp != IPAddress.Broadcast
                            && _connectionParams.PCIp != IPAddress.Loopback
                            && _connectionParams.PCIp != IPAddress.None)
                        {
                            _socket.Bind(new IPEndPoint(_connectionParams.PCIp, _connectionParams.PCPort));
                        }
                        else
                        {
                            // Port 0 lets the operating system choose the local port.
                            _socket.Bind(new IPEndPoint(IPAddress.Any, 0));
                        }
                    }
                    // This is set after either bind branch, so a failed Connect retries with the
                    // existing binding.
                    isBound = true;

                    // Открываем сокет.
                    _socket.Connect(new IPEndPoint(_connectionParams.PPKIp, _connectionParams.PPKPort));

                    // Clearing the flag, together with the break below, ends the loop once the
                    // link is up.
                    _connectFlag = false;
                    _isReady = true;
                    raiseChannelOpened(string.Format("{0}:{1} - {2}:{3}", (_socket.LocalEndPoint as IPEndPoint).Address,
                                                                          (_socket.LocalEndPoint as IPEndPoint).Port,
                                                                          _connectionParams.PPKIp,
                                                                          _connectionParams.PPKPort));
                }
                catch (SocketException)
                {
                    // Waits one second between connection attempts.
                    Thread.Sleep(1000);
                    // The failure event fires only on a change of state: once _isReady is false,
                    // further failed attempts stay silent until a success or a Stop.
                    if (!_isReady.HasValue || _isReady.Value)
                    {
                        _isReady = false;
                        raiseChannelFailed(string.Format("{0}:{1}", _connectionParams.PPKIp, _connectionParams.PPKPort));
                    }
                    // Retries continue while _connectFlag is set. Stop clears it.
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="extendedTimeout">true - запрос рассчитан на вечность.</param>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        protected override PPKNetworkResponse doCommandSync(PPKRequest request, bool extendedTimeout)
        {
            // Создаём данные запроса.
            var requestData = request.GetBytes(_transactionNumber).ToArray();

            // Несколько попыток.
            for (var i = 0; i < 3; i++)
            {
                // Any exception, for example from a closed or null socket, ends the call at once
                // with a restart instead of trying again.
                try
                {
                    // Накопитель данных.
                    var responseData = new List<byte>();

                    // Отправляем.
                    _socket.Send(requestData, requestData.Length, SocketFlags.None);

                    // Получение.
                    var tickStart = Environment.TickCount;
                    // The window is 10 s with extendedTimeout and 2 s without it. The int
                    // subtraction stays correct when Environment.TickCount wraps.
                    while (Environment.TickCount - tickStart < (extendedTimeout ? 10000 : 2000))
                    {
                        // Пауза.
                        Thread.Sleep(50);

                        // Есть данные?
                        var len = _socket.Available;
                        // No bytes yet, so polling continues until the window runs out.
                        if (len <= 0)
                        {
                            continue;
                        }

                        // Читаем.
                        var chunk = new byte[len];
                        var chunkRead = _socket.Receive(chunk, len, SocketFlags.None);
                        // The read asks for exactly the number of bytes reported by Available.
                        // Getting fewer is treated as a broken link.
                        if (chunkRead != chunk.Length)
                        {
                            _isReady = false;
                            Restart(_connectionParams);
                            return null;
                        }

                        // Копим.
                        responseData.AddRange(chunk);

                        // Разбираем накопленные данные.
                        PPKNetworkResponse response;
                        // After every chunk the whole buffer is parsed again from a copy. A frame
                        // with a different command or transaction number, such as a reply carrying
                        // an older number, is ignored, and reading goes on.
                        if (!PPKNetworkResponse.TryParse(responseData.ToList(), out response) ||
                            response.BaseCommand != request.Command || response.TransactionNumber != _transactionNumber)
                        {
                            continue;
                        }

                        // Всё хорошо, выходим.
                        _transactionNumber++;
                        // The counter wraps before 65535 is used: 65534 is followed by 0.
                        if (_transactionNumber == 65535)
                        {
                            _transactionNumber = 0;
                        }
                        // The counter moves on only after a matching response. A new attempt in
                        // the loop above therefore resends the same number.
                        return response;
                    } // while по времени
                }
                catch (Exception)
                {
                    _isReady = false;
                    Restart(_connectionParams);
                    return null;
                }
            } // for по количеству попыток

            // Кончились все попытки.
            _isReady = false;
            // Three full windows without a match end in a restart and a null result.
            Restart(_connectionParams);
            return null;
        }

        #region Реализация IPPKTransport

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="extendedTimeout">true - запрос рассчитан на вечность.</param>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        PPKResponse IPPKTransport.DoCommandSync(PPKRequest request, bool extendedTimeout)
        {
            // The explicit interface call goes through the base class DoCommandSync.
            return DoCommandSync(request, extendedTimeout);
        }

        #endregion
    }
}
