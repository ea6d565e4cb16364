using System;

namespace RunModule
{
    /// <summary>
    /// Аргументы событий канала связи.
    /// </summary>
    internal class ChannelEventArgs : EventArgs
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        internal ChannelEventArgs(string info)
        {
            Info = info;
        }

        /// <summary>
        /// Описание канала (адрес, порт, текст ошибки).
        /// </summary>
        internal string Info { get; private set; }
    }
}
