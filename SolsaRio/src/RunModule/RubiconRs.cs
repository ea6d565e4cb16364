/*
 * Runs the device protocol over a serial port, with one background thread doing all reads and
 * writes. After opening the port, the thread reads a frame, follows the device's serial from it,
 * serves any pending caller request by writing it and reading the reply, then sends a GETSTATUS
 * poll and repeats. doCommandSync hands its request to that thread through a TaskCompletionSource
 * and waits up to 10 s. A SYNC request that got a reply is kept and resent whenever the device
 * answers NEED_LOGIN.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace RunModule
{
	internal class RubiconRs : RubiconTransport
	{
		#region Private

		private readonly object _portLocker = new object();

		private SerialPort _port;
		private Thread _connectionThread;
		private RsParams _connectionParams;
		private bool _connectFlag;

		private RequestPacket _savedLoginPacket;
		/// <summary>
		/// Serial used in status polls. It starts at 0 and takes the address of each received
		/// answer.
		/// </summary>
		private ushort _exactSerial;

		private readonly ManualResetEvent _interceptReset;
		/// <summary>
		/// Set by callers and read by the connection thread; the request travels as the task's
		/// AsyncState.
		/// </summary>
		private volatile TaskCompletionSource<ResponsePacket> _interceptTask;
		#endregion

		internal RubiconRs()
		{
			_interceptReset = new ManualResetEvent(false);
			_exactSerial = 0;
			_savedLoginPacket = null;
		}

		internal override void Stop()
		{
			_isReady = null;
			_connectFlag = false;
			if (_connectionThread != null && _connectionThread.IsAlive && !_connectionThread.Join(1000))
			{
				_connectionThread.Abort();
			}
			_connectionThread = null;
			if (_port != null && _port.IsOpen)
			{
				_port.Close();
			}
			_port = null;
		}

		internal override void Restart(object connectionParams)
		{
			Stop();
			_connectFlag = true;
			_connectionThread = new Thread(connectProc);
			_connectionThread.Start(connectionParams as RsParams);
		}
		#region NetMaaagement

		private void sendLoginRequest() { }
		private void sendDefaultRequest()
		{
			var packet = new RequestPacket(_exactSerial, Protocol.Commands.GETSTATUS);
			var raw = packet.GetBytes();
			_port.Write(raw.ToArray(), 0, raw.Count);
		}

		/// <summary>
		/// Blocks until a frame parses, and returns false only once the connection flag is cleared.
		/// Bytes accumulate across reads because TryParse doesn't consume them; at 2048 bytes the
		/// oldest 1024 are dropped.
		/// </summary>
		private bool directRead(out ResponsePacket answer)
		{
			var accum = new List<byte>();
			while (_connectFlag)
			{
				byte[] data;
				lock (_portLocker)
				{
					var bytesToRead = _port.BytesToRead;
					if (bytesToRead <= 0)
					{
						continue;
					}
					data = new byte[bytesToRead];
					// A short read discards everything collected so far and marks the channel not
					// ready, but reading continues.
					if (_port.Read(data, 0, bytesToRead) != data.Length)
					{
						accum.Clear();
						
						_isReady = false;

						continue;
					}
				}
				accum.AddRange(data);
				if (ResponsePacket.TryParse(accum, out answer))
				{
					// With a login packet saved, a NEED_LOGIN answer is never returned: the login
					// is sent and the emptied buffer waits for the next reply.
					if (answer.ReturnCode == Protocol.ReturnCodes.NEED_LOGIN)
					{
						Trace.WriteLine("axrbc comm: NEEED LOGIN!");
						if (_savedLoginPacket != null)
						{
							Trace.WriteLine("axrbc comm: AUTO LOGIN!");
							var loginPackBytes = _savedLoginPacket.GetBytes();
							_port.Write(loginPackBytes.ToArray(), 0, loginPackBytes.Count);
							accum.Clear();
							continue;
						}
						Trace.WriteLine("axrbc comm: NO DATA TO LOGIN!");
					}
					return true;
				}
				Thread.Sleep(10);
				if (accum.Count >= 2048)
				{
					accum.RemoveRange(0, 1024);
				}
			}
			answer = null;
			return false;
		}

		private void connectProc(object data)
		{
			_connectionParams = data as RsParams;
			if (_connectionParams == null)
			{
				return;
			}

			_port = new SerialPort(_connectionParams.PPKComPort, _connectionParams.PPKBaudRate, Parity.None);

			while (_connectFlag)
			{
				try
				{
					_port.Open();
					_isReady = true;
					raiseChannelOpened(_connectionParams.PPKComPort + ":" + _connectionParams.PPKBaudRate);
				}
				catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException)
				{
					Thread.Sleep(1000);
					if (_isReady == null || _isReady.Value)
					{
						_isReady = false;
						raiseChannelFailed(_connectionParams.PPKComPort + ":" + _connectionParams.PPKBaudRate);
					}
					continue;
				}
				break;
			}

			try
			{
				while (_connectFlag)
				{
					ResponsePacket answer;
					if (directRead(out answer) && answer != null)
					{
						if (answer.Address != _exactSerial)
						{
							_exactSerial = (ushort)answer.Address;
						}
						if (answer.ReturnCode == Protocol.ReturnCodes.NEED_LOGIN && _savedLoginPacket != null)
						{
							Trace.WriteLine("axrbc comm: NEED LOGIN!");
							var loginPackBytes = _savedLoginPacket.GetBytes();
							_port.Write(loginPackBytes.ToArray(), 0, loginPackBytes.Count);
							continue;
						}
						var requestTask = _interceptTask;
						// Serves pending requests one after another, so several can be handled
						// between two status polls.
						while (requestTask != null && !requestTask.Task.IsCompleted)
						{
							if (!_connectFlag)
							{
								return;
							}
							var request = requestTask.Task.AsyncState as RequestPacket;
							var bytes = request.GetBytes();
							_port.Write(bytes.ToArray(), 0, bytes.Count);

							// The reply is passed on even when directRead fails, in which case it
							// is null.
							if (directRead(out answer) && request.Command == Protocol.Commands.SYNC)
							{
								Trace.WriteLine("axrbc comm: LOGIN SAVED!");
								_savedLoginPacket = request;
							}
							requestTask.SetResult(answer);
							Thread.Sleep(10);
							requestTask = _interceptTask;
						}
						// The reply to this poll is read by the next directRead at the top of the
						// loop.
						sendDefaultRequest();
					}
				}
			}
			catch (Exception)
			{
				// Stop clears _connectFlag first, so only a port failure is reported here.
				if (_connectFlag)
				{
					_isReady = false;
					raiseChannelFailed(_connectionParams.PPKComPort + ":" + _connectionParams.PPKBaudRate);
				}
			}
		}

		protected override ResponsePacket doCommandSync(RequestPacket request, bool extendedTimeout)
		{
			_interceptTask = new TaskCompletionSource<ResponsePacket>(request);
			// Yields null when no reply arrives within 10 s; extendedTimeout doesn't change this
			// wait.
			var answer = _interceptTask.Task.Wait(10000) ? _interceptTask.Task.Result : null;
			_interceptTask = null;
			return answer;
		}

		#endregion
	}
}
