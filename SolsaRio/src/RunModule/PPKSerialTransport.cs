/*
 * Master transport over a serial port to the panel device, where a single thread owns the whole
 * exchange. The connection thread opens the port, retrying every 5 s, and then loops until Stop.
 * In each pass it reads one response and records its serial. Next it serves any request that
 * doCommandSync has handed over, then sends a GET_EVENTS poll whose reply the next pass reads.
 * doCommandSync never touches the port itself. It publishes a TaskCompletionSource in
 * _interceptTask and waits up to 10 s for the thread to complete it. A SYNC request that got a
 * parsed reply is kept and resent automatically when the device answers NEED_LOGIN.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RunModule
{
    /// <summary>
    /// Передача данных с ответственным прибором.
    /// </summary>
    internal class PPKSerialTransport : BaseTransport<PPKRequest, PPKSerialResponse>, IPPKTransport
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
        internal PPKSerialTransport()
        {
            // This stays 0 until the first parsed response supplies the device serial, which then
            // addresses the GET_EVENTS polls.
            _exactSerial = 0;
            // Until a SYNC request succeeds, a NEED_LOGIN reply cannot be answered automatically.
            _savedLoginPacket = null;
        }

        /// <summary>
        /// Остановка.
        /// </summary>
        public override void Stop()
        {
            // Clearing _connectFlag also ends directRead and the exchange loop on the connection
            // thread.
            _isReady = null;
            _connectFlag = false;
            if (_connectionThread != null && _connectionThread.IsAlive &&
                !_connectionThread.Join(1000))
            {
                // Aborts the thread if it has not finished within one second, for example when it
                // is inside the 5 s pause between open attempts.
                _connectionThread.Abort();
            }
            _connectionThread = null;

            // The port may exist without being open if the thread was still retrying Open.
            if (_port != null && _port.IsOpen)
            {
                _port.Close();
            }
            // _exactSerial and _savedLoginPacket are not reset here, so they carry over into the
            // next Restart.
            _port = null;
        }

        /// <summary>
        /// Рестарт, используется для переподключений.
        /// </summary>
        public override void Restart(object connectionParams)
        {
            Stop();

            _connectFlag = true;
            _connectionThread = new Thread(connectProc);
            // A value that is not RsParams arrives as null, and connectProc then returns at once.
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
            // The open loop leaves _connectFlag set, so the exchange loop below starts as soon as
            // the port opens.
            while (_connectFlag)
            {
                try
                {
                    _port.Open();
                    _isReady = true;
                    raiseChannelOpened(string.Format("{0}:{1}", _connectionParams.PPKComPort, _connectionParams.PPKBaudRate));
                }
                catch (Exception e)
                {
                    // Waits five seconds between attempts to open the port.
                    Thread.Sleep(5000);
                    // The failure event, with the exception text, fires only when the state
                    // changes from unknown or ready to failed.
                    if (!_isReady.HasValue || _isReady.Value)
                    {
                        _isReady = false;
                        raiseChannelFailed(string.Format("{0}:{1} ({2})", _connectionParams.PPKComPort, _connectionParams.PPKBaudRate, e.Message));
                    }
                    continue;
                }
                break;
            }

            // Цикл обмена.
            try
            {
                // The loop begins with a read, so no request goes out until the device sends a
                // frame that parses.
                while (_connectFlag)
                {
                    // Читаем ответ прибора.
                    PPKSerialResponse response;
                    // directRead returns false only after _connectFlag is cleared. The continue
                    // then re-checks the flag and ends the loop.
                    if (!directRead(out response) || response == null)
                    {
                        continue;
                    }

                    // Запоминаем номер прибора.
                    if (response.Serial != _exactSerial)
                    {
                        // Later GET_EVENTS polls are addressed to the serial of the latest
                        // response.
                        _exactSerial = response.Serial;
                    }

                    // Повторный вход.
                    if (response.ReturnCode == Protocol.ReturnCodes.NEED_LOGIN && _savedLoginPacket != null)
                    {
                        System.Diagnostics.Trace.WriteLine("axrbc comm: NEED LOGIN!");
                        var loginData = _savedLoginPacket.GetBytes(false);
                        _port.Write(loginData.ToArray(), 0, loginData.Count);
                        continue;
                    }

                    // Выполняем перехваченные запросы.
                    while (_interceptTask != null)
                    {
                        // The pending request is taken and the field cleared before it is served.
                        // A request published while this one runs is picked up by the next pass of
                        // this while loop.
                        var intercept = _interceptTask;
                        _interceptTask = null;
                        if (!_connectFlag)
                        {
                            // A stop during draining leaves the taken request uncompleted, so its
                            // caller waits out its own 10 s timeout.
                            return;
                        }

                        // The request travels to this thread as the AsyncState given to the
                        // TaskCompletionSource.
                        var interceptedRequest = intercept.Task.AsyncState as PPKRequest;
                        var requestData = interceptedRequest.GetBytes(false);
                        _port.Write(requestData.ToArray(), 0, requestData.Count);

                        PPKSerialResponse interceptedResponse;
                        // The SYNC request is kept whenever its reply parses, without checking the
                        // return code. If directRead fails, interceptedResponse is null and the
                        // caller receives null.
                        if (directRead(out interceptedResponse) && interceptedRequest.Command == Protocol.Commands.SYNC)
                        {
                            System.Diagnostics.Trace.WriteLine("axrbc comm: LOGIN SAVED!");
                            _savedLoginPacket = interceptedRequest;
                        }
                        // Completing the source releases the caller blocked in doCommandSync.
                        intercept.SetResult(interceptedResponse);
                        // Leaves a 10 ms gap before the next intercepted request is written.
                        Thread.Sleep(10);
                    }

                    // Базовый запрос.
                    sendDefaultRequest();
                }
            }
            catch (Exception e)
            {
                // Stop clears _connectFlag first, so only a port failure is reported here.
                if (_connectFlag)
                {
                    _isReady = false;
                    raiseChannelFailed(string.Format("{0}:{1} ({2})", _connectionParams.PPKComPort, _connectionParams.PPKBaudRate, e.Message));
                }
            }
        }

        /// <summary>
        /// Заначальный номер.
        /// </summary>
        private ushort _exactSerial;

        /// <summary>
        /// Перехваченный базовый запрос.
        /// </summary>
        private volatile TaskCompletionSource<PPKSerialResponse> _interceptTask;

        /// <summary>
        /// Заблокированный канал.
        /// </summary>
        private object _portLocker = new object();

        /// <summary>
        /// Сохранённый последний логин-пакет.
        /// </summary>
        private PPKRequest _savedLoginPacket;

        /// <summary>
        /// Отправляет базовый запрос.
        /// </summary>
        private void sendDefaultRequest()
        {
            // Отправляем запрос.
            var requestData = new PPKRequest(_exactSerial, Protocol.Commands.GET_EVENTS).GetBytes(false);
            // The reply to this poll is the frame the exchange loop reads at the start of its next
            // pass.
            _port.Write(requestData.ToArray(), 0, requestData.Count);
        }

        /// <summary>
        /// Поток чтения.
        /// </summary>
        private bool directRead(out PPKSerialResponse answer)
        {
            // Накопитель данных.
            var responseData = new List<byte>();

            // There is no timeout: the method waits until a frame parses or Stop clears
            // _connectFlag.
            while (_connectFlag)
            {
                // Контроль противоречивости.
                byte[] chunk;
                // The lock keeps the byte count and the read paired, so exactly the counted bytes
                // are read.
                lock (_portLocker)
                {
                    // Контроль наличия данных.
                    var len = _port.BytesToRead;
                    if (len <= 0)
                    {
                        // With no data, the loop goes round again at once, without any pause.
                        continue;
                    }

                    // Читаем данные.
                    chunk = new byte[len];
                    var chunkRead = _port.Read(chunk, 0, len);
                    // A short read throws away everything gathered so far and marks the channel
                    // not ready. Reading then continues.
                    if (chunkRead != chunk.Length)
                    {
                        responseData.Clear();
                        _isReady = false;
                        continue;
                    }
                }

                // Копим данные.
                responseData.AddRange(chunk);

                // Разбираем накопленные данные.
                if (!PPKSerialResponse.TryParse(responseData.ToList(), out answer))
                {
                    // Подождём, если данных пока маловато.
                    Thread.Sleep(10);

                    // Удаляем "невидимые глазу" данные (в 2 раза чаще обнаружение сброса).
                    if (responseData.Count >= 2048)
                    {
                        // When 2048 bytes have gathered without a parse, the oldest 1024 are
                        // dropped. For example, 2100 bytes become 1076.
                        responseData.RemoveRange(0, 1024);
                    }

                    // Продолжим набирать данные.
                    continue;
                }

                // Сброс.
                if (answer.ReturnCode == Protocol.ReturnCodes.NEED_LOGIN)
                {
                    System.Diagnostics.Trace.WriteLine("axrbc comm: NEEED LOGIN!");
                    if (_savedLoginPacket != null)
                    {
                        System.Diagnostics.Trace.WriteLine("axrbc comm: AUTO LOGIN!");

                        // Передаем и продолжим чтение. Никакого лишнего КП-запроса тут делать не нужно, потому что к этому же моменту сделается следующий GETEVENTS-запрос.
                        var data = _savedLoginPacket.GetBytes(false);
                        // After the saved login is resent, the buffer is cleared so the NEED_LOGIN
                        // frame is not parsed again, and the wait goes on for the next frame.
                        _port.Write(data.ToArray(), 0, data.Count);
                        responseData.Clear();
                        continue;
                    }
                    // With no saved login, the NEED_LOGIN reply is returned to the caller like any
                    // other response.
                    System.Diagnostics.Trace.WriteLine("axrbc comm: NO DATA TO LOGIN!");
                }
                return true;
            }
            // This is reached only after a stop, with nothing parsed.
            answer = null;
            return false;
        }

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="extendedTimeout">true - запрос рассчитан на вечность.</param>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        protected override PPKSerialResponse doCommandSync(PPKRequest request, bool extendedTimeout)
        {
            // Перехватываем.
            var intercept = new TaskCompletionSource<PPKSerialResponse>(request);
            // Hands the request to the connection thread through the volatile field.
            _interceptTask = intercept;

            // Ожидаем ответа.
            if (!intercept.Task.Wait(10000))
            {
                // The wait is a fixed 10 s whatever extendedTimeout says, and a timeout returns
                // null.
                return null;
            }

            // The result is the parsed response or null, as set by the connection thread.
            return intercept.Task.Result;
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
            // Routes the interface call through the base class DoCommandSync.
            return DoCommandSync(request, extendedTimeout);
        }

        #endregion
    }
}
