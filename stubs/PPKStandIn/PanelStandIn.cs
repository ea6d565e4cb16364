using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using RunModule;
using RunModule.Protocol;
using SolsaRio.Enums;

namespace PPKStandIn
{
    /// <summary>
    /// Stands in for the control panel (PPK), which is a device and is not rebuilt: serves the
    /// panel's side of the protocol over TCP on 127.0.0.1 and over a serial port, with the frames,
    /// CRC and values of the SolsaRio library; what it answers comes from its Panel.
    /// </summary>
    public sealed class PanelStandIn : IDisposable
    {
        #region Nested types

        /// <summary>
        /// Takes the configurator's frames out of a receive buffer with the library's parser. A
        /// start pair never occurs inside a frame (senders stuff its first byte), so the buffer is
        /// cut at start pairs.
        /// </summary>
        private sealed class Frames : BaseResponse
        {
            private Frames() : base(NetDevTypes.PPK, 0, 0, new byte[0]) { }

            internal static List<(ushort? txn, Commands command, byte[] data)> Take(List<byte> buffer, bool serial)
            {
                // TCP: master pair and a transaction number, only B6 stuffed, no delimiters;
                // serial line: slave pair between FF bytes, B9 and B6 stuffed.
                var first = serial ? SLAVE_FIRST_START_BYTE : MASTER_FIRST_START_BYTE;
                var second = serial ? SLAVE_SECOND_START_BYTE : MASTER_SECOND_START_BYTE;
                var starts = Enumerable.Range(0, Math.Max(0, buffer.Count - 2))
                                       .Where(i => buffer[i] == first && buffer[i + 1] == second && buffer[i + 2] == (byte)NetDevTypes.PPK)
                                       .ToList();
                var result = new List<(ushort?, Commands, byte[])>();
                var consumed = starts.Count > 0 ? starts[0] : Math.Max(0, buffer.Count - 2);
                for (var k = 0; k < starts.Count; k++)
                {
                    var end = k + 1 < starts.Count ? starts[k + 1] : buffer.Count;
                    var parsed = tryParse(buffer.GetRange(starts[k], end - starts[k]), NetDevTypes.PPK, first, second, !serial, !serial, serial, out var frame);
                    if (parsed)
                        result.Add((frame.TransactionNumber, (Commands)frame.Data[0], frame.Data.Skip(1).ToArray()));
                    // A broken frame is dropped once another one follows; an incomplete last one waits.
                    if (parsed || k + 1 < starts.Count)
                        consumed = end;
                }
                buffer.RemoveRange(0, consumed);
                return result;
            }

            /// <summary>
            /// The panel's frame: TCP slave pair, B9 and B6 stuffed, transaction number echoed;
            /// serial master pair, only B6 stuffed, closed by FF.
            /// </summary>
            internal static byte[] Build(bool serial, ushort panelSerial, Commands command, Panel.Reply reply, ushort? txn)
            {
                var frame = new List<byte>
                {
                    serial ? MASTER_FIRST_START_BYTE : SLAVE_FIRST_START_BYTE,
                    serial ? MASTER_SECOND_START_BYTE : SLAVE_SECOND_START_BYTE,
                    (byte)NetDevTypes.PPK
                };
                frame.AddRange(BitConverter.GetBytes(panelSerial));
                frame.Add((byte)(4 + reply.Data.Length));
                frame.Add((byte)reply.State);
                frame.Add((byte)command);
                frame.AddRange(BitConverter.GetBytes((ushort)reply.Code));
                frame.AddRange(reply.Data);
                frame.AddRange(BitConverter.GetBytes(Utils.CalcCrc(frame)));
                if (txn != null)
                    frame.AddRange(BitConverter.GetBytes(txn.Value));

                var escapes = serial ? new[] { MASTER_FIRST_START_BYTE } : new[] { SLAVE_FIRST_START_BYTE, MASTER_FIRST_START_BYTE };
                var result = new List<byte>();
                for (var i = 0; i < frame.Count; i++)
                {
                    result.Add(frame[i]);
                    if (i > 2 && escapes.Contains(frame[i]))
                        result.Add(0);
                }
                if (serial)
                    result.Add(PACKET_START_STOP_EX);
                return result.ToArray();
            }
        }

        #endregion

        #region Constants

        /// <summary>The serial line is paced by the panel: after this much silence it speaks first.</summary>
        private const int SerialSilenceMs = 1000;
        /// <summary>Pause before answering the configurator's idle serial poll.</summary>
        private const int IdlePollPauseMs = 20;

        #endregion

        #region Private fields

        private readonly List<Thread> _threads = new List<Thread>();
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private TcpListener _listener;
        private SerialPort _port;
        private volatile bool _running;

        #endregion

        #region Constructors

        public PanelStandIn(Panel panel)
        {
            Panel = panel;
        }

        #endregion

        #region Properties

        public Panel Panel { get; }

        #endregion

        #region Start and stop

        /// <summary>
        /// Listens on 127.0.0.1:port (0 = a free port) and returns the port.
        /// </summary>
        public int Start(int port)
        {
            _running = true;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            run(accept);
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Serves the serial port portName (e.g. COM3, or a pty link on Linux).
        /// </summary>
        public void StartSerial(string portName, int baudRate)
        {
            _running = true;
            _port = new SerialPort(portName, baudRate, Parity.None) { ReadTimeout = 100 };
            _port.Open();
            run(serveSerial);
        }

        public void Stop()
        {
            _running = false;
            _listener?.Stop();
            lock (_clients)
                _clients.ForEach(c => c.Close());
            foreach (var thread in _threads.ToList())
                thread.Join(1000);
            _port?.Close();
        }

        public void Dispose() => Stop();

        private void run(ThreadStart body)
        {
            var thread = new Thread(body) { IsBackground = true };
            lock (_threads)
                _threads.Add(thread);
            thread.Start();
        }

        #endregion

        #region TCP

        private void accept()
        {
            while (_running)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception) when (!_running)
                {
                    return;
                }
                lock (_clients)
                    _clients.Add(client);
                run(() => serve(client));
            }
        }

        private void serve(TcpClient client)
        {
            var session = Panel.Open();
            try
            {
                var stream = client.GetStream();
                var buffer = new List<byte>();
                var chunk = new byte[1024];
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(read));
                    foreach (var (txn, command, data) in Frames.Take(buffer, false))
                    {
                        var reply = Frames.Build(false, Panel.SerialNumber, command, Panel.Answer(session, command, data), txn);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is InvalidOperationException)
            {
                // The configurator went away, or the stand-in stops.
            }
            finally
            {
                Panel.Close(session);
                lock (_clients)
                    _clients.Remove(client);
                client.Close();
            }
        }

        #endregion

        #region Serial

        /// <summary>
        /// The configurator never speaks first on the serial line: the panel sends a frame after
        /// silence, then answers every frame it gets (the idle GET_EVENTS poll included).
        /// </summary>
        private void serveSerial()
        {
            var session = Panel.Open();
            var buffer = new List<byte>();
            var chunk = new byte[1024];
            var silence = Stopwatch.StartNew();
            try
            {
                while (_running)
                {
                    var read = 0;
                    try
                    {
                        read = _port.Read(chunk, 0, chunk.Length);
                    }
                    catch (TimeoutException)
                    {
                    }
                    buffer.AddRange(chunk.Take(read));
                    foreach (var (_, command, data) in Frames.Take(buffer, true))
                    {
                        if (command == Commands.GET_EVENTS && data.Length == 0)
                            Thread.Sleep(IdlePollPauseMs);
                        write(Frames.Build(true, Panel.SerialNumber, command, Panel.Answer(session, command, data), null));
                        silence.Restart();
                    }
                    if (silence.ElapsedMilliseconds > SerialSilenceMs)
                    {
                        write(Frames.Build(true, Panel.SerialNumber, Commands.GET_EVENTS, Panel.Idle(session), null));
                        silence.Restart();
                    }
                }
            }
            catch (Exception) when (!_running)
            {
            }
            finally
            {
                Panel.Close(session);
            }
        }

        private void write(byte[] frame) => _port.Write(frame, 0, frame.Length);

        #endregion

        #region Main

        /// <summary>
        /// PPKStandIn &lt;tcp-port | serial-port&gt; [--type PPK_M] [--sn 1] [--baud 19200]
        /// [--wire1 serial,...] [--wire2 serial,...] (address devices present on the wires; hex serials, type in the top byte).
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0 || args.Length % 2 == 0)
            {
                Console.Error.WriteLine("PPKStandIn <tcp-порт | последовательный порт> [--type PPK_M] [--sn 1] [--baud 19200] [--wire1 0A000010,...] [--wire2 ...]");
                return 2;
            }
            var options = Enumerable.Range(0, args.Length / 2).ToDictionary(i => args[1 + 2 * i].TrimStart('-'), i => args[2 + 2 * i]);
            string option(string name, string fallback) => options.TryGetValue(name, out var value) ? value : fallback;
            List<uint> serials(string name) => option(name, "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                               .Select(s => Convert.ToUInt32(s, 16)).ToList();

            var panel = new Panel((PPKType)Enum.Parse(typeof(PPKType), option("type", nameof(PPKType.PPK_M))),
                                  ushort.Parse(option("sn", "1")),
                                  new Dictionary<byte, List<uint>> { [1] = serials("wire1"), [2] = serials("wire2") });
            var standIn = new PanelStandIn(panel);
            if (int.TryParse(args[0], out var port))
                Console.WriteLine($"{panel.Type} с/н {panel.SerialNumber}: 127.0.0.1:{standIn.Start(port)}");
            else
            {
                standIn.StartSerial(args[0], int.Parse(option("baud", "19200")));
                Console.WriteLine($"{panel.Type} с/н {panel.SerialNumber}: {args[0]}");
            }
            Console.WriteLine("Ctrl+C - остановить");
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            standIn.Stop();
            return 0;
        }

        #endregion
    }
}
