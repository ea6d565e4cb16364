using System;

namespace RunModule
{
    /// <summary>
    /// Общая часть каналов связи: состояние готовности, события канала и синхронный запрос.
    /// </summary>
    internal abstract class BaseTransport<TRequest, TResponse>
        where TRequest : BaseRequest
        where TResponse : BaseResponse
    {
        /// <summary>
        /// null means stopped or not yet tried, false means failed, true means connected.
        /// </summary>
        protected bool? _isReady;

        /// <summary>
        /// true, если канал открыт.
        /// </summary>
        public bool IsReady => _isReady.HasValue && _isReady.Value;

        /// <summary>
        /// Остановка.
        /// </summary>
        public abstract void Stop();

        /// <summary>
        /// Перезапуск, используется для переподключения.
        /// </summary>
        public abstract void Restart(object connectionParams);

        /// <summary>
        /// Выполняет запрос по открытому каналу.
        /// </summary>
        protected abstract TResponse doCommandSync(TRequest request, bool extendedTimeout);

        #region Events

        public event EventHandler<ChannelEventArgs> OnChannelOpened;
        protected void raiseChannelOpened(string info)
        {
            OnChannelOpened?.Invoke(this, new ChannelEventArgs(info));
        }

        public event EventHandler<ChannelEventArgs> OnChannelFailed;
        protected void raiseChannelFailed(string info)
        {
            OnChannelFailed?.Invoke(this, new ChannelEventArgs(info));
        }

        public event EventHandler<ChannelEventArgs> OnChannelClosed;
        protected void raiseChannelClosed(string info)
        {
            OnChannelClosed?.Invoke(this, new ChannelEventArgs(info));
        }

        #endregion

        /// <summary>
        /// Returns null without sending when the channel is not ready; callers must handle null.
        /// </summary>
        public TResponse DoCommandSync(TRequest request, bool extendedTimeout = false)
        {
            if (!IsReady)
            {
                return null;
            }
            return doCommandSync(request, extendedTimeout);
        }
    }
}
