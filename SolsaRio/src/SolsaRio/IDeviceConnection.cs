using SolsaRio.Configurations;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Users;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using SolsaRio.Requests;
using SolsaRio.RequestStructs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolsaRio
{
    /// <summary>
    /// Most methods return a Task that completes with a result object, so a command failure arrives
    /// in the result rather than as an exception.
    /// </summary>
    public interface IDeviceConnection
    {
        /// <summary>
        /// Состояние подключения
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Получить конфигурациию устройства
        /// </summary>
        PPKSettings CFG { get; }

        /// <summary>
        /// Получение версии ПО
        /// </summary>
        Task<ICmdResponce<FirmwareVersion?>> GetVersion();

        /// <summary>
        /// Открыть подключение
        /// </summary>
        void Connect();
        /// <summary>
        /// Закрыть подключение
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Подменя сервисных запросов
        /// </summary>
        Read Read { get; }

        /// <summary>
        /// Получить список сосотяний объектов
        /// </summary>
        Task<List<global::RequestStructs.RequestedStatus>> GetStatuses(List<RequestStruct> reqestsList, ushort userID);

        /// <summary>
        /// The userID is the operator who issued the reset.
        /// </summary>
        Task<ICmdResponce> ResetSystem(ushort userID);

        /// <summary>
        /// Установка тестового режима
        /// </summary>
        Task<ICmdResponce> SetTestMode(ushort userID, bool mode);

        /// <summary>
        /// Получить время НПККП
        /// </summary>
        Task<ICmdResponce<DateTime?>> GetSystemTime();

        /// <summary>
        /// The panel clock is set from the given value. Any conversion of time zone is left to the
        /// implementation.
        /// </summary>
        Task<ICmdResponce> SetSystemTime(DateTime dateTime);

        /// <summary>
        /// Записать пользователя и его разрешения
        /// </summary>
        Task<ICmdResponce> WriteUser(User user);

        /// <summary>
        /// Удалить пользователя
        /// </summary>
        Task<ICmdResponce> DeleteUser(User user);

        /// <summary>
        /// Найти подключенный СУ
        /// </summary>
        Task<ICmdResponce> StartFindSerials(ushort userID, ushort wireID, uint sn);

        /// <summary>
        /// Остановить поиск адресных устройств
        /// </summary>
        Task<ICmdResponce> StopFindSerials(ushort userID, ushort wireID, uint sn);

        /// <summary>
        /// Управление устройством (например "старт" всех сработавших устройств)
        /// </summary>
        Task<ICmdResponce> SendCommand(ConfigObjectBase obj, ushort userID, CMDCODE cmd);

        /// <summary>
        /// Записывает конфигурации на устройство
        /// </summary>
        Task<ICmdResponce> WriteConfiguration(RubiconConfigInfo rc);

        /// <summary>
        /// Удаляет все конфигурации
        /// </summary>
        Task<ICmdResponce> RemoveAllConfigurations();

        /// <summary>
        /// Получить версию исполнительного устройства
        /// </summary>
        Task<ICmdResponce<SUVersion?>> GetSUVersion(ushort suId);
        /// <summary>
        /// Удалить выбранную конфигурацию
        /// </summary>
        Task<ICmdResponce> RemoveConfiguration(FileIDS fileID);

        /// <summary>
        /// This writes one configuration object into the file given by fileId.
        /// </summary>
        Task<ICmdResponce> WriteConfiguration<T>(FileIDS fileId, T config) where T : ConfigObjectBase;

        /// <summary>
        /// This writes several objects into one file in a single call.
        /// </summary>
        Task<ICmdResponce> WriteConfiguration<T>(FileIDS fileId, IEnumerable<T> configs) where T : ConfigObjectBase;

        /// <summary>
        /// Записать конфигурацию сетевой периферии
        /// </summary>
        Task<ICmdResponce> WriteNetDevice(NetDevice cfg, RS485Settings rs485Cfg);

        /// <summary>
        /// Удалить конфигурацию сетевой периферии
        /// </summary>
        Task<ICmdResponce> RemoveNetDevice(ushort cfgFileId, RS485Settings cfg);

        /// <summary>
        /// Получить файлы
        /// </summary>
        Task<IEnumerable<IFilepackable>> ReadRubiconFiles(ushort from, ushort to);
    }
}
