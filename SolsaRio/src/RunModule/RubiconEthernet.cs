/*
 * Runs the device protocol over TCP. Restart starts a thread that binds once and retries Connect
 * every second until it succeeds. doCommandSync sends each request tagged with the current
 * transaction number and polls the socket for a ResponseEthPacket with the matching command and
 * number. A short read, an exception or three timed-out tries marks the channel not ready and
 * restarts it, which also resets the transaction number to 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RunModule
{
	internal class RubiconEthernet : RubiconTransport
	{
		#region Connection

		private Socket _socket;
		private Thread _connectionThread;
		private EthernetParams _connectionParams;
		private bool _connectFlag;
		/// <summary>
		/// Advances once for each accepted answer; an answer carrying any other number is ignored.
		/// </summary>
		private ushort _transactionNumber;

		internal override void Stop()
		{
			_isReady = null;
			_connectFlag = false;
			// Gives the connection thread one second to notice the cleared flag before aborting
			// it.
			if (_connectionThread != null && _connectionThread.IsAlive && !_connectionThread.Join(1000))
			{
				_connectionThread.Abort();
			}
			_connectionThread = null;
			if (_socket != null && _socket.Connected)
			{
				_socket.Close();
			}
			_transactionNumber = 0;
			_socket = null;
		}

		internal override void Restart(object connectionParams)
		{
			Stop();
			_transactionNumber = 0;
			_connectFlag = true;
			_connectionThread = new Thread(connectProc);
			_connectionThread.Start(connectionParams as EthernetParams);
		}

		private void connectProc(object data)
		{
			_connectionParams = data as EthernetParams;
			if (_connectionParams == null)
			{
				return;
			}
			_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			// Binding happens once per socket, so retries after a failed Connect reuse the same
			// local end point.
			var firstBind = false;
			while (_connectFlag)
			{
				try
				{
					if (!firstBind)
					{
						if (_connectionParams.PCIp != null && IPAddress.Any != _connectionParams.PCIp && IPAddress.Broadcast != _connectionParams.PCIp && IPAddress.Loopback != _connectionParams.PCIp && IPAddress.None != _connectionParams.PCIp)
						{
							_socket.Bind(new IPEndPoint(_connectionParams.PCIp, _connectionParams.PCPort));
						}
						else
						{
							// Without a specific PC address, the socket binds to any local address
							// with a system-chosen port.
							_socket.Bind(new IPEndPoint(IPAddress.Any, 0));
						}
					}
					firstBind = true;

					_socket.Connect(new IPEndPoint(_connectionParams.PPKIp, _connectionParams.PPKPort));
					_connectFlag = false;
					_isReady = true;
					raiseChannelOpened(string.Format("{0}:{1} - {2}:{3}", (_socket.LocalEndPoint as IPEndPoint).Address, (_socket.LocalEndPoint as IPEndPoint).Port, _connectionParams.PPKPort, _connectionParams.PPKIp));
				}
				catch (SocketException)
				{
					Thread.Sleep(1000);
					// Reports only the first failure after a start or after a working connection,
					// so the one-second retries don't raise the event repeatedly.
					if (_isReady == null || _isReady.Value)
					{
						_isReady = false;
						raiseChannelFailed(string.Format("{0}:{1}", _connectionParams.PPKPort, _connectionParams.PPKIp));
					}
					continue;
				}
				break;
			}
		}
		#endregion

		protected override ResponsePacket doCommandSync(RequestPacket request, bool extendedTimeout)
		{
			var raw = request.GetBytes(_transactionNumber).ToArray();
			for (var i = 0; i < 3; i++)
			{
				try
				{
					// The buffer is recreated for each try, so bytes from an earlier try are never
					// mixed in.
					var accumData = new List<byte>();
					_socket.Send(raw, raw.Length, SocketFlags.None);
					Thread.Sleep(50);
					var stopWatch = Environment.TickCount;
					// The timeout is measured after the 50 ms pause: 2 s normally, 10 s with
					// extendedTimeout.
					var timeout = extendedTimeout ? 10000 : 2000;
					while (Environment.TickCount - stopWatch < timeout)
					{
						var available = _socket.Available;
						if (available > 0)
						{
							var buffer = new byte[available];
							var receivedBytesCount = _socket.Receive(buffer, available, SocketFlags.None);
							if (receivedBytesCount != buffer.Length)
							{
								_isReady = false;
								Restart(_connectionParams);
								return null;
							}
							accumData.AddRange(buffer);

							ResponseEthPacket answer;
							// Parses a copy because TryParse trims its argument. On a mismatch,
							// reading continues and the bytes stay in the buffer.
							if (ResponseEthPacket.TryParse(accumData.ToList(), out answer) && answer.BaseCommand == request.Command && answer.TransactionNumber == _transactionNumber)
							{
								_transactionNumber++;
								// 0xFFFF is never used: after 0xFFFE the number returns to 0.
								if (_transactionNumber == 0xffff)
								{
									_transactionNumber = 0;
								}
								return answer;
							}
							Thread.Sleep(50);
						}
						else
						{
							Thread.Sleep(50);
						}
					}
				}
				catch
				{
					_isReady = false;
					Restart(_connectionParams);
					return null;
				}
			}
			_isReady = false;
			Restart(_connectionParams);
			return null;
		}
	}
}
