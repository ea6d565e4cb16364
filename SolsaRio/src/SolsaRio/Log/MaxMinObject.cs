using SolsaRio.Enums;

namespace SolsaRio.Log
{
    /// <summary>
    /// Один показатель статистики конфигурации: текущее значение и предел для модели прибора.
    /// </summary>
    public class MaxMinObject
    {
        public string Name { get; set; }

        public CompareCondition Condition { get; set; }

        public int Max { get; set; }

        public int Value { get; set; }
    }
}
