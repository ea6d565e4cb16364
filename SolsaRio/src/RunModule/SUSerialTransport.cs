/*
 * Serial transport to executive devices, where each request and its response are handled on the
 * caller's thread. The connection thread only opens the port. It retries every second on IO or
 * access errors and exits once the port is open. doCommandSync writes the request and polls every
 * 20 ms. It gathers bytes and parses them again until a frame for the request's device type and
 * command arrives, with up to three attempts of 2 s or 10 s each. A short read, an exception or
 * running out of attempts marks the channel not ready, restarts the port and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace RunModule
{
    /// <summary>
    /// Передача данных с исполнительными элементами.
    /// </summary>
    internal class SUSerialTransport : BaseTransport<SURequest, SUSerialResponse>, ISUTransport
    {
        /// <summary>
        /// Порт.
        /// </summary>
        private SerialPort _port;

        /// <summary>
        /// Логический поток подключения.
        /// </summary>
        private Thread _connectionThread;

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        private RsParams _connectionParams;

        /// <summary>
        /// true, если выполняется подключение.
        /// </summary>
        private bool _connectFlag;

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal SUSerialTransport() { }

        /// <summary>
        /// Остановка.
        /// </summary>
        public override void Stop()
        {
            _isReady = null;
            _connectFlag = false;
            if (_connectionThread != null && _connectionThread.IsAlive &&
                !_connectionThread.Join(1000))
            {
                // The connect thread is aborted if it is still retrying after one second.
                _connectionThread.Abort();
            }
            _connectionThread = null;

            // The port object may exist while still unopened if Open never succeeded.
            if (_port != null && _port.IsOpen)
            {
                _port.Close();
            }
            _port = null;
        }

        /// <summary>
        /// Перезапуск, используется для переподключения.
        /// </summary>
        public override void Restart(object connectionParams)
        {
            // Stopping first ensures only one connect thread and one port at a time.
            Stop();

            _connectFlag = true;
            _connectionThread = new Thread(connectProc);
            // A non-RsParams argument arrives as null, and the thread then exits at once.
            _connectionThread.Start(connectionParams as RsParams);
        }

        /// <summary>
        /// Подключение.
        /// </summary>
        private void connectProc(object data)
        {
            // Параметры подключения.
            _connectionParams = data as RsParams;
            if (_connectionParams == null)
            {
                return;
            }

            // Серийный порт.
            _port = new SerialPort(_connectionParams.PPKComPort, _connectionParams.PPKBaudRate, Parity.None);
            while (_connectFlag)
            {
                try
                {
                    _port.Open();
                    _isReady = true;
                    raiseChannelOpened(string.Format("{0}:{1}", _connectionParams.PPKComPort, _connectionParams.PPKBaudRate));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    Thread.Sleep(1000);
                    // The failure event fires only on a change from unknown or ready to failed.
                    if (!_isReady.HasValue || _isReady.Value)
                    {
                        _isReady = false;
                        raiseChannelFailed(string.Format("{0}:{1}", _connectionParams.PPKComPort, _connectionParams.PPKBaudRate));
                    }
                    continue;
                }
                // Once the port is open the thread ends, leaving _connectFlag set.
                break;
            }
        }

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="extendedTimeout">true - запрос рассчитан на вечность.</param>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        protected override SUSerialResponse doCommandSync(SURequest request, bool extendedTimeout)
        {
            // Создаём данные запроса.
            var requestData = request.GetBytes(true).ToArray();

            // Несколько попыток.
            for (var i = 0; i < 3; i++)
            {
                // Any exception in an attempt, such as writing to a closed or null port, restarts
                // the port and returns null without a further attempt.
                try
                {
                    // Накопитель данных.
                    var responseData = new List<byte>();

                    // Отправляем.
                    _port.Write(requestData, 0, requestData.Length);

                    // Получение.
                    var tickStart = Environment.TickCount;
                    // The window is 10 s with extendedTimeout and 2 s without it. Each attempt
                    // resends the same bytes and starts a fresh buffer.
                    while (Environment.TickCount - tickStart < (extendedTimeout ? 10000 : 2000))
                    {
                        // Пауза.
                        Thread.Sleep(20);

                        // Есть данные?
                        var len = _port.BytesToRead;
                        if (len <= 0)
                        {
                            continue;
                        }

                        // Читаем.
                        var chunk = new byte[len];
                        var chunkRead = _port.Read(chunk, 0, len);
                        // Receiving fewer bytes than BytesToRead reported is treated as a broken
                        // port.
                        if (chunkRead != chunk.Length)
                        {
                            _isReady = false;
                            Restart(_connectionParams);
                            return null;
                        }

                        // Копим.
                        responseData.AddRange(chunk);

                        // Разбираем накопленные данные.
                        SUSerialResponse response;
                        // The whole buffer is parsed again after each chunk. Frames for another
                        // device type or command are skipped, and reading goes on.
                        if (!SUSerialResponse.TryParse(responseData.ToList(), request.NetDevType, out response) ||
                            response.BaseCommand != request.Command)
                        {
                            continue;
                        }

                        // Всё хорошо, выходим.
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
            // Three timed-out attempts in a row restart the port.
            Restart(_connectionParams);
            return null;
        }

        #region Реализация ISUTransport

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="extendedTimeout">true - запрос рассчитан на вечность.</param>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        SUSerialResponse ISUTransport.DoCommandSync(SURequest request, bool extendedTimeout)
        {
            // Routes the interface call through the base class DoCommandSync.
            return DoCommandSync(request, extendedTimeout);
        }

        #endregion
    }
}
