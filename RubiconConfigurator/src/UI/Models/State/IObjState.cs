using System;
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    /// <summary>
    /// Интерфейс для реализации класса свойств объекта. Должен использоваться для передачи свойств объекта в конфигуратор верхнего уровня
    /// </summary>
    public interface IObjState
    {
        /// <summary>
        /// Состояние
        /// </summary>
        ObjectState StateValue { get; }
        /// <summary>
        /// ИКонка
        /// </summary>
        Uri IconUri { get; }
        /// <summary>
        /// Имеются ли изменения
        /// </summary>
        bool HasChanges { get; }
        /// <summary>
        /// Жирность шрифта
        /// </summary>
        FontWeight FontWeight { get; }
    }
}
