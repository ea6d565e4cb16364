using System;

namespace RunModule
{
    /// <summary>
    /// Канал связи с исполнительными устройствами.
    /// </summary>
    internal interface ISUTransport
    {
        /// <summary>
        /// true, если канал открыт.
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Остановка.
        /// </summary>
        void Stop();

        /// <summary>
        /// Перезапуск с новыми параметрами подключения.
        /// </summary>
        void Restart(object connectionParams);

        /// <summary>
        /// Выполняет запрос.
        /// </summary>
        /// <returns>Ответ или null, в случае ошибки.</returns>
        SUSerialResponse DoCommandSync(SURequest request, bool extendedTimeout);

        event EventHandler<ChannelEventArgs> OnChannelOpened;
        event EventHandler<ChannelEventArgs> OnChannelFailed;
        event EventHandler<ChannelEventArgs> OnChannelClosed;
    }
}
