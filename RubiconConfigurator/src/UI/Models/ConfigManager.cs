/*
 * Keeps each panel's configuration on disk in a folder that Utils.GetRubiconDirectory derives from
 * the panel's serial number. The folder holds an XML file of connection and view settings, plus
 * binary .rcf files whose names are hexadecimal file ids. LoadConfigurations scans the subfolders
 * of Settings.Default.Path. For each panel it builds PPKSettings through createNewConfiguration
 * and readFromXML, then fills a RubiconConfigInfo from the .rcf files through
 * ReadFullConfiguration, Read and ReadFile. The Save and Delete methods find the panel's folder
 * through TreeHelper.GetPPK and write or remove .rcf files there. ReadFullConfiguration stores the
 * folder in the static _dir that Read and ReadFile use, so it must run before them.
 */
using ResourceLibrary.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Properties;
using CalnoBex;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Configurations.CommonSettings;
using AccessLevel = SolsaRio.Configurations.AccessLevels.AccessLevel;
using Area = SolsaRio.Configurations.Areas.Area;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;
using SolsaRio.Configurations.Ethernet;
using SolsaRio.Configurations.Devices;
using SolsaRio.Configurations.Devices.IPDevices;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Configurations.RS232;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.SMS;
using SolsaRio.Configurations.UDP;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;

namespace RubiconConfigurator.UI.Models
{
	internal static class ConfigManager
	{
		static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Folder of the panel being read. ReadFullConfiguration sets it and Read and ReadFile read
		/// it, so those two use whichever folder was set last.
		/// </summary>
		private static string _dir;

		#region loading

		/// <summary>
		/// Each view model reaches addPPK before UpdateChildren(rc) is called on it. If no folder
		/// is available and the user cancels the folder dialog, nothing is loaded.
		/// </summary>
		internal static void LoadConfigurations(Action<PPKVM> addPPK)
		{
			if (!initDirectory())
			{
				return;
			}

			string[] subDirs = Directory.GetDirectories(Settings.Default.Path);
			// Utils.GetConfigIds turns subfolder paths into serial numbers. Each id is turned back
			// into a folder by Utils.GetRubiconDirectory, and createNewConfiguration creates that
			// folder if it does not exist.
			IEnumerable<uint> ids = Utils.GetConfigIds(subDirs);

			foreach (var id in ids)
			{
				PPKSettings cfg = createNewConfiguration(id) ?? new PPKSettings(PPKType.Unknown);
				RubiconConfigInfo rc = new RubiconConfigInfo(cfg)
				{
					RubiconConfig = cfg
				};
				// Reads the .rcf files from cfg.SDCardPath, which createNewConfiguration set, and
				// also points _dir at that folder.
				ReadFullConfiguration(rc);
				var ppk = new PPKVM(cfg);
				addPPK(ppk);				
                ppk.UpdateChildren(rc);
                
            }
			
		}

		#endregion

		#region save or update

		/// <summary>
		/// Rewrites the XML settings file in the folder the serial number maps to. The .rcf files
		/// are not touched.
		/// </summary>
		internal static void SaveOrUpdate(PPKSettings cfg)
		{
			writeToXML(cfg, getCfgFileName(cfg.SerialNumber));
		}

		/// <summary>
		/// Moves a panel's folder and XML file to a new serial number. Returns false if the target
		/// folder already exists (after warning the user), if the current folder is missing, or if
		/// any file operation throws. ppk.SerialNumber itself is not changed here.
		/// </summary>
		internal static bool SetNewSerialNumber(PPKSettings ppk, uint newSerial)
		{
			if (isExist(newSerial))
			{
				DialogWindowService.ShowConfirmDialog(Notifications.DeviceAllreadyExist, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return false;
			}

			string oldPath = Utils.GetRubiconDirectory(ppk.SerialNumber);
			if (!Directory.Exists(oldPath))
				return false;

			try
			{
				// The XML file is renamed while still in the old folder, so after the folder move
				// it sits at the name getCfgFileName(newSerial) produces. If there was no file, an
				// empty one is created under the new name.
				var oldCfgFileName = getCfgFileName(oldPath, ppk.SerialNumber);
				var newCfgFileName = getCfgFileName(oldPath, newSerial);
				if (File.Exists(oldCfgFileName))
				{
					File.Move(oldCfgFileName, newCfgFileName);
				}
				else
				{
					File.Create(newCfgFileName).Close();
				}

				string newPath = Utils.GetRubiconDirectory(newSerial);
				Directory.Move(oldPath, newPath);
				// SDCardPath must follow the move, because Save, Delete and ReadFullConfiguration
				// locate files through it.
				ppk.SDCardPath = newPath;

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Any exception while resolving or probing the folder counts as the folder not existing.
		/// </summary>
		private static bool isExist(uint serialNumber)
		{
			try
			{

				return Directory.Exists(Utils.GetRubiconDirectory(serialNumber));
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region delete or create new

		/// <summary>
		/// Removes the panel's whole folder, XML and .rcf files included. A missing folder is
		/// ignored.
		/// </summary>
		internal static void DeleteConfiguration(PPKSettings cfg)
		{
			if (Directory.Exists(cfg.SDCardPath))
			{
				Directory.Delete(cfg.SDCardPath, true);
			}
		}

		/// <summary>
		/// The existence check only warns. The method then goes on, reuses the folder and file, and
		/// writeToXML rewrites the file with cfg's values.
		/// </summary>
		internal static void CreateConfiguration(PPKSettings cfg)
		{
			if (isExist(cfg.SerialNumber))
			{
				DialogWindowService.ShowConfirmDialog(Notifications.DeviceAllreadyExist, null, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			string directory = Utils.GetRubiconDirectory(cfg.SerialNumber);
			string file = getCfgFileName(directory, cfg.SerialNumber);

			// If the folder or file cannot be created, the method ends quietly without writing
			// XML.
			try
			{
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}

				if (!File.Exists(file))
				{
					File.Create(file).Close();
				}
			}
			catch (Exception)
			{
				return;
			}

			writeToXML(cfg, file);
		}

		#endregion

		#region file system

		/// <summary>
		/// Returns true when Settings.Default.Path names an existing folder. Otherwise it tells the
		/// user whether the path is blank or missing and lets them pick a folder. The choice is
		/// saved in user settings so later runs reuse it; cancelling returns false.
		/// </summary>
		private static bool initDirectory()
		{
			if (Directory.Exists(Settings.Default.Path))
				return true;

			string text = string.IsNullOrWhiteSpace(Settings.Default.Path)
				            ? Notifications.CatalogNotSet
				            : Notifications.DirectoryNotExist;

			System.Windows.MessageBox.Show(text, Notifications.ProgramName, MessageBoxButton.OK, MessageBoxImage.Asterisk);

			FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = Environment.SystemDirectory };

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				Settings.Default.Path = dialog.SelectedPath;
				Settings.Default.Save();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Creates the panel folder if it is missing, so later saves have a place to write. Values
		/// absent from the XML keep the PPKSettings defaults, with PPKType.Unknown as the version.
		/// </summary>
		private static PPKSettings createNewConfiguration(uint serial)
		{
			string path = Utils.GetRubiconDirectory(serial);

			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			PPKSettings cfg = new PPKSettings(PPKType.Unknown) { SDCardPath = path, SerialNumber = serial };

			readFromXML(cfg);

			return cfg;
		}

		private static void readFromXML(PPKSettings rubCfg)
		{
			string directory = Utils.GetRubiconDirectory(rubCfg.SerialNumber);
			// Same name that getCfgFileName builds: FolderName, then the serial in decimal, then
			// .xml.
			string cfgFileName = Path.Combine(directory, Notifications.FolderName + rubCfg.SerialNumber + ".xml");

			// A missing or unparsable file leaves rubCfg as it was.
			if (!File.Exists(cfgFileName))
				return;

			XmlDocument xDoc = new XmlDocument();
			try
			{
				xDoc.Load(cfgFileName);

			}
			catch
			{
				return;
			}


			// An empty root returns before the flags below are reset, so they keep their
			// constructor values.
			if (xDoc.DocumentElement != null && !xDoc.DocumentElement.HasChildNodes)
				return;

			// Reset first, so a flag whose element is absent ends up false. The parsing below sets
			// only the flags it finds.
			rubCfg.IsAreaEnableNumbers = false;
			rubCfg.IsCompareConfig = false;
			rubCfg.IsPacketWriteConfig = false;
			rubCfg.ShowStatistic = false;
			rubCfg.IsViewAreaStatus = false;

			// обхід усіх вузлів 
			if (xDoc.DocumentElement == null)
				return;

			XmlNode node = xDoc.DocumentElement.FirstChild;
			// Only elements have a non-null Attributes collection, so the walk stops at the first
			// comment or text node. Each element's first attribute is read whatever its name, and
			// unknown element names are skipped.
			while (node?.Attributes != null)
			{
				string nodeName = node.Name;
				switch (nodeName)
				{
					case "Name":
						rubCfg.Name = node.Attributes[0].Value;
						break;
					case "COM":
						if (Int32.TryParse(node.Attributes[0].Value, out int port))
							rubCfg.PortNumber = port;
						break;
					case "Speed":
						if (Int32.TryParse(node.Attributes[0].Value, out int speed))
							rubCfg.BaudRate = speed;
						break;
					case "Version":
						if (Int32.TryParse(node.Attributes[0].Value, out int version))
							rubCfg.PPKVersion = (PPKType)version;
						break;
					case "ConType":
						if (Int32.TryParse(node.Attributes[0].Value, out int conType))
							rubCfg.ConnectionType = Enum.IsDefined(typeof(ConnectionKind), conType) ? (ConnectionKind)conType : 0;
						break;
					case "HostName":
						rubCfg.HostName = node.Attributes[0].Value;
						break;
					case "HostPort":
						if (Int32.TryParse(node.Attributes[0].Value, out int hostPort))
							rubCfg.HostPort = hostPort;
						break;
					case "ProjectAreaEnableNumbers":
						if (Boolean.TryParse(node.Attributes[0].Value, out bool isAreaEnableNumbers))
							rubCfg.IsAreaEnableNumbers = isAreaEnableNumbers;
						break;
					case "ProjectCompareConfig":
						// Here and for PacketWriteConfig, unparsable text counts as true: value
						// "yes" gives true and "False" gives false.
						rubCfg.IsCompareConfig = (!Boolean.TryParse(node.Attributes[0].Value, out bool isCompareConfig) || isCompareConfig);
						break;
					case "PacketWriteConfig":
						rubCfg.IsPacketWriteConfig = (!Boolean.TryParse(node.Attributes[0].Value, out bool isPacketWriteConfig) || isPacketWriteConfig);
						break;
					case "ProjectViewStatistic":
						// Here and for ProjectViewAreaStatus, unparsable text counts as false:
						// "yes" gives false.
						rubCfg.ShowStatistic = (Boolean.TryParse(node.Attributes[0].Value, out bool showStatistic) && showStatistic);
						break;
					case "ProjectViewAreaStatus":
						rubCfg.IsViewAreaStatus = (Boolean.TryParse(node.Attributes[0].Value, out bool isViewAreaStatus) && isViewAreaStatus);
						break;

				}
				node = node.NextSibling;
			}
		}

		private static void writeToXML(PPKSettings rubCfg, string cfgFileName)
		{
			// Writes a Settings root in UTF-16 with one element per setting, each holding its
			// value in a value attribute. Element names must match the cases in readFromXML.
			// Booleans are written by ToString as True or False, which Boolean.TryParse reads
			// back. The writer creates or overwrites the file.
			XmlTextWriter wr = new XmlTextWriter(cfgFileName, Encoding.Unicode);

			wr.WriteStartDocument();
			wr.WriteStartElement("Settings");

			wr.WriteStartElement("Name");
			wr.WriteAttributeString("value", rubCfg.Name);
			wr.WriteEndElement();

			wr.WriteStartElement("COM");
			wr.WriteAttributeString("value", rubCfg.PortNumber.ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("Speed");
			wr.WriteAttributeString("value", rubCfg.BaudRate.ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("Version");
			wr.WriteAttributeString("value", ((int)rubCfg.PPKVersion).ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("ConType");
			wr.WriteAttributeString("value", ((int)rubCfg.ConnectionType).ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("HostName");
			wr.WriteAttributeString("value", rubCfg.HostName);
			wr.WriteEndElement();

			wr.WriteStartElement("HostPort");
			wr.WriteAttributeString("value", rubCfg.HostPort.ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("ProjectAreaEnableNumbers");
			wr.WriteAttributeString("value", rubCfg.IsAreaEnableNumbers.ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("ProjectCompareConfig");
			wr.WriteAttributeString("value", rubCfg.IsCompareConfig.ToString());
			wr.WriteEndElement();

            wr.WriteStartElement("PacketWriteConfig");
            wr.WriteAttributeString("value", rubCfg.IsPacketWriteConfig.ToString());
            wr.WriteEndElement();

			wr.WriteStartElement("ProjectViewStatistic");
			wr.WriteAttributeString("value", rubCfg.ShowStatistic.ToString());
			wr.WriteEndElement();

			wr.WriteStartElement("ProjectViewAreaStatus");
			wr.WriteAttributeString("value", rubCfg.IsViewAreaStatus.ToString());
			wr.WriteEndElement();

			wr.WriteEndElement();
			wr.WriteEndDocument();
			wr.Close();
		}

		private static string getCfgFileName(string directory, uint serial)
		{
			// For serial 1234 the name is FolderName followed by 1234.xml.
			return Path.Combine(directory,
			                    string.Format("{0}{1}.xml", Notifications.FolderName, serial));
		}

		private static string getCfgFileName(uint serial)
		{
			return getCfgFileName(Utils.GetRubiconDirectory(serial), serial);
		}

		#endregion


		#region Work with SD Card

		#region Delete configuration


		/// <summary>
		/// Deletes the .rcf file for each id, named by the id in lowercase hexadecimal without
		/// padding, so id 20481 deletes 5001.rcf. Each failure is swallowed so the remaining ids
		/// are still tried, including an unknown panel whose null root makes Path.Combine throw.
		/// File.Delete does not throw for a missing file.
		/// </summary>
		public static void Delete(Guid ppkid, params UInt16[] ids)
		{
			PPKVM ppk = TreeHelper.GetPPK(ppkid);
			var root = ppk?.CFG.SDCardPath;

			foreach (ushort i in ids)
			{
				string fileName = i.ToString("x") + ".rcf";
				try
				{
					string f = Path.Combine(root, fileName);
					File.Delete(f);
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// A ranged type deletes every file whose id falls in its range. Any other type deletes the
		/// single file whose id is the enum value.
		/// </summary>
		public static void Delete(Guid ppkid, FileIDS id)
		{
			PPKVM ppk = TreeHelper.GetPPK(ppkid);
			var root = ppk.CFG.SDCardPath;

			switch (id)
			{
				case FileIDS.NET_DEVICES: //20481..24575
				case FileIDS.ACCESSLEVELS://24576..24831
				case FileIDS.TIMEZONES://25089..25104
				case FileIDS.AREAS: // 16385..20479
				case FileIDS.SCRIPTS: // 12289..14335
				case FileIDS.IP_DEVICES:
					{
						(ushort from, ushort to) = getIds(id);
						// Only ids actually found on disk are passed on, so the range is not
						// walked id by id.
						var ids = getFilesList(root, from, to).Select(f => f.ID).ToArray();
						Delete(ppkid, ids);
						break;
					}
				default:
					Delete(ppkid, (ushort)id);
					break;
			}
		}

		/// <summary>
		/// Id range for each ranged file type; a type without a case gives (0, 0). These must match
		/// the ranges in Read and in SolsaRio.Utils.Utils.GetIds.
		/// </summary>
		private static Tuple<ushort, ushort> getIds(FileIDS fileId)
		{
			ushort from = 0;
			ushort to = 0;
			switch (fileId)
			{
				case FileIDS.NET_DEVICES:
					from = 20481;
					to = 24575;
					break;
				case FileIDS.IP_DEVICES:
					from = 28673;
					to = 32767;
					break;
				case FileIDS.AREAS:
					from = 16385;
					to = 20479;
					break;
				case FileIDS.ACCESSLEVELS:
					from = 24576;
					to = 24831;
					break;
				case FileIDS.TIMEZONES:
					from = 25089;
					to = 25104;
					break;
				case FileIDS.SCRIPTS:
					from = 12289;
					to = 14335;
					break;

			}

			return new Tuple<ushort, ushort>(from, to);
		}
		#endregion

		#region Save configuration

		/// <summary>
		/// Записывает конфиг в файл
		/// </summary>
		/// <param name="ppkid">Guid прибора PPKVM</param>
		/// <param name="configObject">конфигурация для записи</param>
		public static void Save<T>(Guid ppkid, T configObject)
			where T : ConfigObjectBase
		{
			// GetFileData packs the object into bytes and yields the file name. File.Create
			// overwrites any existing file of that name.
			var filepack = configObject.GetFilePack();
			byte[] data = SolsaRio.Utils.Utils.GetFileData(filepack, out string name);
			PPKVM ppk = TreeHelper.GetPPK(ppkid);
			save(data, File.Create(Path.Combine(ppk.CFG.SDCardPath, name)));
		}

		public static void Save<T>(Guid ppkid, IEnumerable<T> configs)
			where T : ConfigObjectBase
		{
			// All users share one UserDBFile, so they are written together. The test looks at the
			// sequence's runtime type: a List<User> matches. A List<ConfigObjectBase> holding
			// users does not, and its users are then saved one at a time through GetFilePack.
			if (configs is IEnumerable<User> usr)
			{
				var file = new UserDBFile(usr);
				var data = SolsaRio.Utils.Utils.GetFileData(file, out string fileName);
				PPKVM ppk = TreeHelper.GetPPK(ppkid);
				save(data, File.Create(Path.Combine(ppk.CFG.SDCardPath, fileName)));
				return;
			}

			foreach (T cfg in configs)
			{
				Save(ppkid, cfg);
			}
		}

		/// <summary>
		/// Null data writes nothing. Write errors are swallowed, so the caller is not told when a
		/// save fails.
		/// </summary>
		private static void save(byte[] data, Stream fileStream)
		{
			if (data == null)
				return;
			try
			{
				fileStream.Write(data, 0, data.Length);
				fileStream.Flush();
				fileStream.Close();
			}
			catch { }
		}

		/// <summary>
		/// Takes mixed object types. Users are gathered into one UserDBFile, added after the other
		/// files, and every other object becomes its own file pack.
		/// </summary>
		public static void Save(Guid ppkid, IEnumerable<ConfigObjectBase> configs)
		{
			configs = configs.ToList();
			List<User> users = new List<User>();
			List<IFilepackable> files = new List<IFilepackable>();
			foreach (var cfg in configs)
			{
				switch (cfg)
				{
					case User u:
						users.Add(u);
						break;
					default:
						files.Add(cfg.GetFilePack());
						break;
				}
			}

			if (users.Any())
				files.Add(new UserDBFile(users));

			// The panel's folder is looked up once and used for all files.
			var path = TreeHelper.GetPPK(ppkid).CFG.SDCardPath;

			foreach (IFilepackable f in files)
			{
				byte[] data = SolsaRio.Utils.Utils.GetFileData(f, out string fileName);
				save(data, File.Create(Path.Combine(path, fileName)));
			}
		}

		#endregion

		#region Read configuration
		/// <summary>
		/// Читает все конфиги из SD карты
		/// </summary>
		/// <param name="rc">Объект, куда записать конфиги</param>
		public static void ReadFullConfiguration(RubiconConfigInfo rc)
		{
			// Fills rc from the .rcf files in the panel's folder. A single object is null when its
			// file is missing or unreadable, except RS485Settings and Calendar. Those two get new
			// instances so their Devices and TimeZones lists can be assigned. List properties are
			// empty rather than null.
			var ppk = rc.RubiconConfig;

			// Must come before every Read and ReadFile call below, since they take the folder from
			// _dir.
			_dir = ppk.SDCardPath;
			rc.CommonSettings = Read<CommonSettings>(FileIDS.CommonSettings);
			rc.RS485Settings = Read<RS485Settings>(FileIDS.RS485_CONF) ?? new RS485Settings();
			rc.RS485Settings.Devices = ReadFile<NetDevice>(FileIDS.NET_DEVICES).ToList();
			rc.AreasList = ReadFile<Area>(FileIDS.AREAS).ToList();
			rc.UsersList = ReadFile<User>(FileIDS.USERDB_FILE).ToList();
			rc.AccessLevels = ReadFile<AccessLevel>(FileIDS.ACCESSLEVELS).ToList();
			
			rc.Calendar = Read<Calendar>(FileIDS.CALENDAR_FILE) ?? new Calendar();
			rc.Calendar.TimeZones = ReadFile<TimeZone>(FileIDS.TIMEZONES).ToList();
			
			// Optional files are read for the panel types whose tree shows their sections
			// (Utils.ShowAndHideVisualTree; a type it has no case for, such as PPK or Unknown, shows
			// every section). Properties for any other type keep whatever value they held before.
			bool showsAll = rc.PPKVersion != PPKType.PPK_E && rc.PPKVersion != PPKType.PPK_M
			                && rc.PPKVersion != PPKType.PPK_E_9 && rc.PPKVersion != PPKType.PPK_T;
			if (showsAll || rc.PPKVersion == PPKType.PPK_E) rc.PeripheryConf = Read<PeripheryConf>(FileIDS.PERIPHERY_CONF);

			// PPK_M panels skip the RS232, IP settings, IP device list and SMS files.
			if (rc.PPKVersion != PPKType.PPK_M)
			{
				rc.RS232Settings = Read<RS232Settings>(FileIDS.RS232CONF);
				rc.IPDeviceSettings = Read<IPDeviceSettings>(FileIDS.IP_CONF);
				rc.IpDevices = ReadFile<IpPpk>(FileIDS.IP_DEVICES).ToList();
				rc.SMSCommands = Read<SMSCommands>(FileIDS.SMS_FILE);
			}

			// The remaining files are read for every panel type.
			rc.UdpSettings = Read<UDPServerSettings>(FileIDS.UDP_CONF);
			rc.AISettings = Read<AISettings>(FileIDS.AI_CONF);
			rc.WireSettings1 = Read<WireSettings>(FileIDS.WIRE1);
			rc.WireSettings2 = Read<WireSettings>(FileIDS.WIRE2);
			rc.Scripts = ReadFile<Script>(FileIDS.SCRIPTS).ToList();
		}

		/// <summary>
		/// Читает из SD карты конфиги заданного типа
		/// </summary>
		/// <param name="fileid">Тип конфига конфига</param>
		/// <returns>Список конфигов </returns>
		public static IEnumerable<T> ReadFile<T>(FileIDS fileid)
			where T : ConfigObjectBase
		{
			// Every user lives in one file, so USERDB_FILE reads that file and returns its users
			// filtered to T; any T other than User gives an empty sequence. Other types look up
			// their id range, list the files present in it and read each one by its own id.
			var list = new List<T>();

			if (fileid == FileIDS.USERDB_FILE)
			{
				// The id is cast to ushort before hex formatting, as in Delete.
				var path = Path.Combine(_dir, string.Format("{0:x}.rcf", (ushort)FileIDS.USERDB_FILE));
				var file = readFile<UserDBFile>(path);
				return file != null ? file.Users.OfType<T>() : list;
			}

			(ushort from, ushort to) = SolsaRio.Utils.Utils.GetIds(fileid);
			var files = ReadFiles(_dir, from, to).ToList();

			int count = files.Count();

			if (count == 0)
			{
				return list;
			}

			foreach (IFilepackable file in files)
			{
				// Files that are missing, unreadable or matched by no case in Read give null and
				// are left out.
				var cfg = Read<T>((FileIDS)file.FileID);
				if (cfg != null)
				{
					list.Add(cfg);
				}
			}

			return list;
		}

		/// <summary>
		/// Читает конфиг с заданным ID
		/// </summary>
		/// <param name="fileID"></param>
		/// <returns></returns>
		public static T Read<T>(FileIDS fileID)
			where T : ConfigObjectBase
		{
			// Chooses the file class by id and builds it from the file's bytes. Returns null if
			// the file is missing, cannot be parsed, or the id matches no case. The file name is
			// the id in hexadecimal followed by .rcf.
			var path = Path.Combine(_dir, string.Format("{0:x}.rcf", fileID));
			IConfigFile<ConfigObjectBase> file = null;
			switch (fileID)
			{
				case FileIDS.CommonSettings:
					file = readFile<CommonSettingsFile>(path);
					break;
				case FileIDS.RS485_CONF:
					file = readFile<RS485SettingsFile>(path);
					break;
				case FileIDS.RS232CONF:
					file = readFile<RS232SettingsFile>(path);
					break;
				case FileIDS.IP_CONF:
					file = readFile<IPDeviceSettingsFile>(path);
					break;
				case FileIDS.UDP_CONF:
					file = readFile<UDPServerSettingsFile>(path);
					break;
				case FileIDS.USERDB_FILE:
					file = readFile<UserDBFile>(path);
					break;
				case FileIDS.CALENDAR_FILE:
					file = readFile<CalendarFile>(path);
					break;
				case FileIDS.SMS_FILE:
					file = readFile<SMSCommandsFile>(path);
					break;
				case FileIDS.WIRE1:
				case FileIDS.WIRE2:
					file = readFile<WireSettingsFile>(path);
					break;
				case FileIDS.AI_CONF:
					file = readFile<AISettingsFile>(path);
					break;
				case FileIDS.PERIPHERY_CONF:
					file = readFile<PeripheryConfFile>(path);
					break;
				default:
				{
					// Ranged file types have no single enum value, so they are told apart by
					// numeric id. These ranges must stay in step with getIds and with
					// SolsaRio.Utils.Utils.GetIds.
					switch ((ushort)fileID)
					{
						case ushort n when (n >= 24576 && n <= 24831):
							file = readFile<AccessLevelFile>(path);
							break;
						case ushort n when (n >= 12289 && n <= 14335):
							file = readFile<ScriptFile>(path);
							break;
						case ushort n when (n >= 20481 && n <= 24575):
							file = readFile<NetDevFile>(path);
							break;
						case ushort n when (n >= 25089 && n <= 25104):
							file = readFile<TimeZoneFile>(path);
							break;
						case ushort n when (n >= 16385 && n <= 20479):
							file = readFile<AreaFile>(path);
							break;
						case ushort n when (n >= 28673 && n <= 32767):
							file = readFile<IpPpkFile>(path);
							break;
						default: break;
					}

					break;
				}
			}

			// T must match the class the id selects, for example Read<Area> for an id from 16385
			// to 20479.
			return (T)file?.ConfigObject;
		}

		/// <summary>
		/// Lists the .rcf files with ids from from to to as Filepackable headers carrying id and
		/// size. Version and CRC come from getFilesList as 0.
		/// </summary>
		public static IEnumerable<IFilepackable> ReadFiles(string dir, ushort from, ushort to)
		{
			var list = new List<IFilepackable>();
			List<RubiconFileInfo> pakedFiles;
			do
			{
				pakedFiles = getFilesList(dir, from, to);
				// getFilesList gives ids in ascending order, so each pass rescans the folder starting
				// after the last id found, and the loop stops when a pass finds nothing. For example,
				// with files 5001 and 5002, the first pass adds both and sets from to 5003. The second
				// pass finds none and the loop ends.
				foreach (RubiconFileInfo file in pakedFiles)
				{
					var packable = new Filepackable();
					((AbstractFile<ConfigObjectBase>)packable).FileID = (FileIDS)file.ID;
					((AbstractFile<ConfigObjectBase>)packable).FileVersion = file.Version;
					// Size is the file length stored as a ushort.
					packable.HdrCRC = file.CRC16;
					packable.HdrDatasize = file.Size;
					list.Add(packable);
					from = (ushort)(file.ID + 1);
				}
			}
			while (pakedFiles.Count > 0);

			return list;
		}

		/// <summary>
		/// Reads the whole file and passes the bytes to T's constructor that takes a byte array. A
		/// missing file, an I/O error or a constructor that throws all return default(T).
		/// </summary>
		private static T readFile<T>(string filePath)
			where T : IConfigFile<ConfigObjectBase>
		{
			if (!File.Exists(filePath))
			{
				return default;
			}

			try
			{
				var reader = new BinaryReader(new FileStream(filePath, FileMode.Open));

				byte[] data = reader.ReadBytes((int)reader.BaseStream.Length);
				reader.Close();
				return (T)Activator.CreateInstance(typeof(T), data);
			}
			catch
			{
				return default;
			}
		}

		/// <summary>
		/// Returns the .rcf files whose name, read as a hexadecimal number, lies in [from, to]. For
		/// example, 6001.rcf parses to 24577 and falls in the 24576..24831 range. A missing folder
		/// gives an empty list.
		/// </summary>
		private static List<RubiconFileInfo> getFilesList(string dir, ushort from, ushort to)
		{
			List<RubiconFileInfo> files = new List<RubiconFileInfo>();
			if (!Directory.Exists(dir))
			{
				return files;
			}

			//считываем все файлы директории 
			string[] filenames = Directory.GetFiles(dir);

			//находим подходящие по типу файлы
			foreach (string filename in filenames)
			{
				// This matches .rcf anywhere in the path. The hex parse below then rejects names
				// like a.rcf.bak, whose name without extension is a.rcf.
				if (!filename.Contains(".rcf"))
				{
					continue;
				}

				string id = Path.GetFileNameWithoutExtension(filename);
				if (!UInt16.TryParse(id, System.Globalization.NumberStyles.HexNumber, null, out ushort uid))
				{
					continue;
				}

				if (uid >= from && uid <= to)
					files.Add(new RubiconFileInfo(uid, 0, (ushort)new FileInfo(filename).Length, 0));
			}

			// Directory.GetFiles keeps no order; ReadFiles needs the ids ascending.
			return files.OrderBy(f => f.ID).ToList();
		}

		#endregion

		#endregion
	}
}
