using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations
{
    /// <summary>
    /// Базовый класс объекта конфигурации. Хранит двоичные данные объекта; свойства наследников
    /// читают и пишут их по фиксированным смещениям.
    /// </summary>
    public abstract class ConfigObjectBase
    {
        #region Constructors

        protected ConfigObjectBase(byte[] data)
        {
            Data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Двоичные данные объекта. GetData returns this same array, so writes through it reach
        /// the object.
        /// </summary>
        protected byte[] Data { get; set; }

        /// <summary>
        /// SNID объекта (для команд управления и статусов).
        /// </summary>
        public virtual SNID ObjSNID { get; set; }

        /// <summary>
        /// Тип объекта конфигурации.
        /// </summary>
        protected virtual ConfigType ConfigType => ConfigType.PPK;

        #endregion

        #region Methods

        /// <summary>
        /// Получить двоичные данные объекта.
        /// </summary>
        public virtual byte[] GetData()
        {
            return Data;
        }

        /// <summary>
        /// Заменить двоичные данные объекта.
        /// </summary>
        public virtual void SetData(byte[] data)
        {
            Data = data;
        }

        #endregion
    }
}
