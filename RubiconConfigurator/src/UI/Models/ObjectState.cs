namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// ShowConfigurationDifferences sets only SAVED_WRITED or SAVEDNOTWRITED.
    /// </summary>
    public enum ObjectState
    {
        NOTSAVED,           // Создан, но не сохранён
        SAVED_WRITED,       // Сохранён и записан в рабочую область
        SAVEDNOTWRITED,     // Сохранён, но не записан в рабочую область
        DEFAULT             // По умолчанию (сохранён и записан, без отображения статуса)
    }
}
