namespace ResourceLibrary.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить элемент, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Notifications {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Notifications() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ResourceLibrary.Properties.Notifications", typeof(Notifications).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровни доступа.
        /// </summary>
        public static string AccessLevels {
            get {
                return ResourceManager.GetString("AccessLevels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ДопПараметры{0}.dat.
        /// </summary>
        public static string AddParamsFileNamePattern {
            get {
                return ResourceManager.GetString("AddParamsFileNamePattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адресные шлейфы.
        /// </summary>
        public static string AddressWires {
            get {
                return ResourceManager.GetString("AddressWires", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Области.
        /// </summary>
        public static string Areas {
            get {
                return ResourceManager.GetString("Areas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связывание устройства завершено.
        /// </summary>
        public static string BindingCompleted {
            get {
                return ResourceManager.GetString("BindingCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Связанное устройство удалено.
        /// </summary>
        public static string BindingDeviceDeleted {
            get {
                return ResourceManager.GetString("BindingDeviceDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каталог конфигураций не задан. Выберите каталог..
        /// </summary>
        public static string CatalogNotSet {
            get {
                return ResourceManager.GetString("CatalogNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить «{0}» из ППК?.
        /// </summary>
        public static string DeleteFromPPKPattern {
            get {
                return ResourceManager.GetString("DeleteFromPPKPattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить «{0}» из конфигурации?.
        /// </summary>
        public static string DeleteLocalPattern {
            get {
                return ResourceManager.GetString("DeleteLocalPattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКШС-02.pdf.
        /// </summary>
        public static string Device_SKSHS02 {
            get {
                return ResourceManager.GetString("Device_SKSHS02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКШС-04.pdf.
        /// </summary>
        public static string Device_SKSHS04 {
            get {
                return ResourceManager.GetString("Device_SKSHS04", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Прибор с таким серийным номером уже существует.
        /// </summary>
        public static string DeviceAllreadyExist {
            get {
                return ResourceManager.GetString("DeviceAllreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство уже связано.
        /// </summary>
        public static string DeviceAlreadyBinded {
            get {
                return ResourceManager.GetString("DeviceAlreadyBinded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каталог конфигураций не найден. Выберите каталог..
        /// </summary>
        public static string DirectoryNotExist {
            get {
                return ResourceManager.GetString("DirectoryNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Документация.
        /// </summary>
        public static string DocumentationCatalog {
            get {
                return ResourceManager.GetString("DocumentationCatalog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Документация не найдена.
        /// </summary>
        public static string DocumentationNotFound {
            get {
                return ResourceManager.GetString("DocumentationNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стирание завершено.
        /// </summary>
        public static string ErasingCompleted {
            get {
                return ResourceManager.GetString("ErasingCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ethernet.
        /// </summary>
        public static string Ethernet {
            get {
                return ResourceManager.GetString("Ethernet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ППК.
        /// </summary>
        public static string FolderName {
            get {
                return ResourceManager.GetString("FolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\БИС-01.pdf.
        /// </summary>
        public static string HelpBIS01 {
            get {
                return ResourceManager.GetString("HelpBIS01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\БИС-Р.pdf.
        /// </summary>
        public static string HelpBISR {
            get {
                return ResourceManager.GetString("HelpBISR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\КА2.pdf.
        /// </summary>
        public static string HelpKA2 {
            get {
                return ResourceManager.GetString("HelpKA2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\КД2.pdf.
        /// </summary>
        public static string HelpKD2 {
            get {
                return ResourceManager.GetString("HelpKD2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\КР-Ладога.pdf.
        /// </summary>
        public static string HelpLadoga {
            get {
                return ResourceManager.GetString("HelpLadoga", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ППД-01.pdf.
        /// </summary>
        public static string HelpPPD {
            get {
                return ResourceManager.GetString("HelpPPD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ППК-Е.pdf.
        /// </summary>
        public static string HelpPPKE {
            get {
                return ResourceManager.GetString("HelpPPKE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ППК-М.pdf.
        /// </summary>
        public static string HelpPPKM {
            get {
                return ResourceManager.GetString("HelpPPKM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ППК-Т.pdf.
        /// </summary>
        public static string HelpPPKT {
            get {
                return ResourceManager.GetString("HelpPPKT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ППО-01.pdf.
        /// </summary>
        public static string HelpPPO {
            get {
                return ResourceManager.GetString("HelpPPO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ПУО-03.pdf.
        /// </summary>
        public static string HelpPUO03 {
            get {
                return ResourceManager.GetString("HelpPUO03", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ПУО-03р.pdf.
        /// </summary>
        public static string HelpPUO03r {
            get {
                return ResourceManager.GetString("HelpPUO03r", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКИУ-01.pdf.
        /// </summary>
        public static string HelpSKIU01 {
            get {
                return ResourceManager.GetString("HelpSKIU01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКИУ-02.pdf.
        /// </summary>
        public static string HelpSKIU02 {
            get {
                return ResourceManager.GetString("HelpSKIU02", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКИУ-06.pdf.
        /// </summary>
        public static string HelpSKIU06 {
            get {
                return ResourceManager.GetString("HelpSKIU06", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКШС-01.pdf.
        /// </summary>
        public static string HelpSKSHS01 {
            get {
                return ResourceManager.GetString("HelpSKSHS01", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКШС-16.pdf.
        /// </summary>
        public static string HelpSKSHS16 {
            get {
                return ResourceManager.GetString("HelpSKSHS16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\СКУП-01.pdf.
        /// </summary>
        public static string HelpSKUP {
            get {
                return ResourceManager.GetString("HelpSKUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ..\Документация\ТИ.pdf.
        /// </summary>
        public static string HelpTI {
            get {
                return ResourceManager.GetString("HelpTI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Загрузка конфигураций....
        /// </summary>
        public static string LoadConfigs {
            get {
                return ResourceManager.GetString("LoadConfigs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конфигурации загружены.
        /// </summary>
        public static string LoadConfigsComplete {
            get {
                return ResourceManager.GetString("LoadConfigsComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Периферия.
        /// </summary>
        public static string PeripheryConf {
            get {
                return ResourceManager.GetString("PeripheryConf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки ППК.
        /// </summary>
        public static string PPKSettings {
            get {
                return ResourceManager.GetString("PPKSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Рубикон Конфигуратор.
        /// </summary>
        public static string ProgramName {
            get {
                return ResourceManager.GetString("ProgramName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущая конфигурация будет утеряна. Продолжить?.
        /// </summary>
        public static string ReadWarning {
            get {
                return ResourceManager.GetString("ReadWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RS-232.
        /// </summary>
        public static string RS232Device {
            get {
                return ResourceManager.GetString("RS232Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройства RS-485.
        /// </summary>
        public static string RS485Devices {
            get {
                return ResourceManager.GetString("RS485Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрипты.
        /// </summary>
        public static string Scripts {
            get {
                return ResourceManager.GetString("Scripts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СМС-команды.
        /// </summary>
        public static string Sms {
            get {
                return ResourceManager.GetString("Sms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Временные зоны.
        /// </summary>
        public static string TimeAreas {
            get {
                return ResourceManager.GetString("TimeAreas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UDP-сервер.
        /// </summary>
        public static string UdpServer {
            get {
                return ResourceManager.GetString("UdpServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователи.
        /// </summary>
        public static string UserDB {
            get {
                return ResourceManager.GetString("UserDB", resourceCulture);
            }
        }
    }
}
