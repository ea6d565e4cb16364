using SolsaRio.Enums;

namespace SolsaRio.Configurations.Users
{
    /// <summary>
    /// Пользователь системы: запись <see cref="UserDB"/> с однобайтными номерами уровней доступа.
    /// </summary>
    public sealed class User : UserDB
    {
        #region Constructors

        public User() : base(false)
        {
        }

        public User(ushort number) : base(number, false)
        {
        }

        public User(byte[] data) : base(data, false)
        {
        }

        #endregion

        #region Properties

        protected override ConfigType ConfigType => ConfigType.USER;

        #endregion
    }
}
