/*
 * Base for the serial and TCP transports. It keeps a three-state ready flag, raises channel events
 * on whatever thread calls the raise methods, and lets DoCommandSync reach the transport only
 * while the channel is ready.
 */
using System;

namespace RunModule
{
	internal abstract class RubiconTransport
	{
		/// <summary>
		/// null after Stop or before the first attempt, true once connected, false after a failure;
		/// only true counts as ready.
		/// </summary>
		protected bool? _isReady;
		internal bool IsReady => _isReady.HasValue && _isReady.Value;

		internal abstract void Stop();
		internal abstract void Restart(object connectionParams);
		protected abstract ResponsePacket doCommandSync(RequestPacket request, bool extendedTimeout);
		#region Events

		internal event EventHandler<ChannelEventArgs> OnChannelOpened;
		protected void raiseChannelOpened(string info)
		{
			var handler = OnChannelOpened;
			if (handler != null) 
				handler(this, new ChannelEventArgs(info));
		}
		
		internal event EventHandler<ChannelEventArgs> OnChannelFailed;
		protected void raiseChannelFailed(string info)
		{
			var handler = OnChannelFailed;
			if (handler != null) 
				handler(this, new ChannelEventArgs(info));
		}
		
		internal event EventHandler<ChannelEventArgs> OnChannelClosed;
		protected void raiseChannelClosed(string info)
		{
			var handler = OnChannelClosed;
			if (handler != null) 
				handler(this, new ChannelEventArgs(info));
		}
		#endregion

		/// <summary>
		/// Returns null without sending anything when the channel isn't ready.
		/// </summary>
		internal ResponsePacket DoCommandSync(RequestPacket request, bool extendedTimeout = false)
		{
			if (!IsReady)
			{
				return null;
			}
			return doCommandSync(request, extendedTimeout);
		}
	}
}
