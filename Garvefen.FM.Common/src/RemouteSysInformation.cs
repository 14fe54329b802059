/*
 * Collects a snapshot of the machine's operating system, BIOS, hardware, time zone, hotfixes,
 * network adapters and regional settings, and exposes it through read-only properties. All data is
 * gathered once, in the constructor, through WMI classes in the default namespace and through
 * registry reads. The private Get* methods each fill their own group of fields, except that
 * GetProcessorsInformation sizes its array from the processorCount set by
 * GetComputerSystemInformation, so that order must hold. Failures are rethrown as plain Exception
 * objects whose message carries the original exception's text, so construction either completes or
 * throws.
 */
using System;
using System.Management;
using Microsoft.Win32;
using System.Globalization;

namespace Garvefen.FM.Common
{
    /// <summary>
    /// Holds only values captured at construction; nothing is refreshed later, so a new instance is
    /// needed for current data.
    /// </summary>
    public class RemouteSysInformation
    {
        #region Поля

        string computerName;
        string oSCaption;
        string oSVersion;
        string oSManufacturer;
        string oSBuildType;
        string registeredUser;
        string organization;
        string serialNumber;
        string installDate;
        /// <summary>
        /// Uptime text computed once from LastBootUpTime and DateTime.Now during construction; it
        /// does not advance afterwards.
        /// </summary>
        string workingTime;
        string timeZone;

        string biosVersion;

        string sysManufacturer;
        string sysModel;
        string systype;
        /// <summary>
        /// Taken from Win32_ComputerSystem.NumberOfProcessors; it also fixes the length of
        /// processors.
        /// </summary>
        int processorCount;
        Processor[] processors;

        /// <summary>
        /// Always equal to updates.Length, because both are set from the same query result count.
        /// </summary>
        int updatesCount;
        Update[] updates;

        string windowsDirectory;
        string systemFolder;
        string systemDevice;
        /// <summary>
        /// The four memory fields hold the WMI value divided by 1024 with the fraction dropped (see
        /// GetMemorySize).
        /// </summary>
        int totalVisibleMemorySize;
        int freePhysicalMemory;
        int totalVirtualMemorySize;
        int freeVirtualMemory;
        string domain;

        NetworkAdapter[] networks;

        string oSLanguage;
        /// <summary>
        /// These three stay null when the current user's International registry key cannot be
        /// opened.
        /// </summary>
        string sDecimal;
        string sLanguage;
        string sCurrency;
        #endregion

        #region Результирующие поля
        /// <summary>
        /// Имя компьютера
        /// </summary>
        public string ComputerName
        {
            get { return computerName; }
        }

        /// <summary>
        /// Операционная система
        /// </summary>
        public string OSCaption
        {
            get { return oSCaption; }
        }
        /// <summary>
        /// Версия ОС
        /// </summary>
        public string OSVersion
        {
            get { return oSVersion; }
        }
        /// <summary>
        /// Производитель ОС
        /// </summary>
        public string OSManufacturer
        {
            get { return oSManufacturer; }
        }
        /// <summary>
        /// Тип сборки ОС [Multiprocessor Free]
        /// </summary>
        public string OSBuildType
        {
            get { return oSBuildType; }
        }
        /// <summary>
        /// Зарегистрованный пользователь ОС
        /// </summary>
        public string RegisteredUser
        {
            get { return registeredUser; }
        }
        /// <summary>
        /// Организация ОС
        /// </summary>
        public string Organization
        {
            get { return organization; }
        }
        /// <summary>
        /// Серийный номер ОС
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
        }
        /// <summary>
        /// Дата установки ОС
        /// </summary>
        public string InstallDate
        {
            get { return installDate; }
        }
        /// <summary>
        /// Время работы ОС
        /// </summary>
        public string WorkingTime
        {
            get { return workingTime; }
        }
        /// <summary>
        /// Текущий часовой пояс ОС
        /// </summary>
        public string CurTimeZone
        {
            get { return timeZone; }
        }

        /// <summary>
        /// Версия BIOS
        /// </summary>
        public string BiosVersion
        {
            get { return biosVersion; }
        }        
        /// <summary>
        /// Производитель PC
        /// </summary>
        public string SysManufacturer
        {
            get { return sysManufacturer; }
        }
        /// <summary>
        /// Модель PC
        /// </summary>
        public string SysModel
        {
            get { return sysModel; }
        }
        /// <summary>
        /// Тип системы
        /// </summary>
        public string Systype
        {
            get { return systype; }
        }
        /// <summary>
        /// Кол-во процессоров
        /// </summary>
        public int ProcessorCount
        {
            get { return processorCount; }
        }
        /// <summary>
        /// Массив процессоров
        /// </summary>
        public Processor[] Processors
        {
            // Length equals ProcessorCount, not the number of Win32_Processor rows returned; any
            // slots without a row keep default values.
            get { return processors; }
        }
        /// <summary>
        /// Каталог Windows
        /// </summary>
        public string WindowsDirectory
        {
            get { return windowsDirectory; }
        }
        /// <summary>
        /// Каталог System32
        /// </summary>
        public string SystemFolder
        {
            get { return systemFolder; }
        }
        /// <summary>
        /// Системный диск
        /// </summary>
        public string SystemDevice
        {
            get { return systemDevice; }
        }
        /// <summary>
        /// Всего видимой памяти(Мб)
        /// </summary>
        public int TotalVisibleMemorySize
        {
            get { return totalVisibleMemorySize; }
        }        
        /// <summary>
        /// Массив установленных исправлений
        /// </summary>
        public Update[] Updates
        {
            get { return updates; }
        }
        /// <summary>
        /// Количество установленных исправлений
        /// </summary>
        public int UpdatesCount
        {
            get { return updatesCount; }
        }
        /// <summary>
        /// Кол-во свободной физической памяти(Мб)
        /// </summary>
        public int FreePhysicalMemory
        {
            get { return freePhysicalMemory; }
        }
        /// <summary>
        /// Размер виртуальной памяти(Mб)
        /// </summary>
        public int TotalVirtualMemorySize
        {
            get { return totalVirtualMemorySize; }
        }
        /// <summary>
        /// Размер свободной виртуальной памяти(Mб)
        /// </summary>
        public int FreeVirtualMemory
        {
            get { return freeVirtualMemory; }
        }
        /// <summary>
        /// Домен
        /// </summary>
        public string Domain
        {
            get { return domain; }
        }        
        /// <summary>
        /// Сетевые адаптеры
        /// </summary>
        public NetworkAdapter[] Networks
        {
            // Each adapter carries its own array of configurations matched by Index, and each
            // configuration an IP array that is empty rather than null when WMI reports no
            // addresses.
            get { return networks; }
        }
        /// <summary>
        /// Язык ОС
        /// </summary>
        public string OSLanguage
        {
            get { return oSLanguage; }
        }
        /// <summary>
        /// Целая и дробная часть
        /// </summary>
        public string SDecimal
        {
            get { return sDecimal; }
        }
        /// <summary>
        /// Язык системы
        /// </summary>
        public string SLanguage
        {
            get { return sLanguage; }
        }
        /// <summary>
        /// Денежные единицы
        /// </summary>
        public string SCurrency
        {
            get { return sCurrency; }
        }
        #endregion


        /// <summary>
        /// All WMI queries and registry reads run synchronously here, so construction can be slow
        /// and any failure surfaces as an exception from the constructor.
        /// </summary>
        public RemouteSysInformation() 
        {
            Initialize();
        }
        /// <summary>
        /// Извлекает информацию и сохраняет в текущие поля.
        /// </summary>
        void Initialize()
        {

            GetSystemOSInformation();
            GetSystemBIOSInformation();
            GetComputerSystemInformation();
            // Must follow GetComputerSystemInformation, because the processors array is sized from
            // processorCount, which is still zero before that call.
            GetProcessorsInformation();
            GetTimeZoneInformation();
            GetUpdatesInformation();
            GetNetworkAdapterInformation();
            GetRegionSettingsInformation();
        }

        /// <summary>
        /// Информация о настройке системы
        /// </summary>
        void GetRegionSettingsInformation()
        {
            try
            {
                // The key lives under HKEY_CURRENT_USER, so the values reflect the account running
                // this code; a missing key leaves the three fields null without an error.
                using (RegistryKey internationalKey = Registry.CurrentUser.OpenSubKey("Control Panel\\International", true))
                {
                    if (internationalKey != null)
                    {
                        // GetValue returns null for an absent value, and calling ToString on it
                        // throws; the catch below then wraps that error.
                        sDecimal = internationalKey.GetValue("sDecimal").ToString();
                        sLanguage = internationalKey.GetValue("sLanguage").ToString();
                        sCurrency = internationalKey.GetValue("sCurrency").ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // The new exception's message is the full text of the caught one (type, message
                // and stack trace); it is not set as InnerException, so callers see only a plain
                // Exception.
                throw new Exception(string.Format("{0}", ex));
            }
        }

        /// <summary>
        /// Информация о сетевых адаптерах
        /// </summary>
        void GetNetworkAdapterInformation()
        {
            try
            {
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(new SelectQuery("Select * From Win32_NetworkAdapter"));
                ManagementObjectCollection moColl = Searcher.Get();
                // moColl.Count enumerates the results, so the array is sized to exactly the number
                // of adapters returned.
                networks = new NetworkAdapter[moColl.Count];
                int i = 0;
                foreach (ManagementObject mObj in moColl)
                {
                    // Elements are filled field by field in place; the array is never populated
                    // with new instances first.
                    networks[i].Number = i;
                    // string.Format with a null argument yields an empty string, so a missing Name
                    // becomes "" instead of null; the same pattern is used for most text fields in
                    // this class.
                    networks[i].Name = string.Format("{0}",mObj["Name"]);
                    // The adapter Index is the key used below to find its configuration rows; a
                    // missing or non-numeric Index makes int.Parse throw.
                    networks[i].ID = int.Parse(string.Format("{0}", mObj["Index"]));

                    // Searcher and moColl are reassigned here, but the outer foreach already holds
                    // its enumerator from the first collection, so the outer loop is unaffected.
                    // Only the integer ID is concatenated into the WQL text.
                    Searcher = new ManagementObjectSearcher(new SelectQuery(@"Select Index, DHCPEnabled, DHCPServer, IPAddress From Win32_NetworkAdapterConfiguration Where Index = " + networks[i].ID));
                    moColl = Searcher.Get();
                    networks[i].networkAdapterConfiguration = new NetworkAdapterConfiguration[moColl.Count];
                    int j = 0;
                    foreach (ManagementObject mObj1 in moColl)
                    {
                        
                        // Unboxes DHCPEnabled to bool and stores it as the display strings "Да" or
                        // "Нет"; a row without that value makes the unboxing throw.
                        networks[i].networkAdapterConfiguration[j].DHCPEnabled = ((bool)mObj1["DHCPEnabled"]) ? "Да" : "Нет";
                        networks[i].networkAdapterConfiguration[j].DhcpServer = string.Format("{0}", mObj1["DHCPServer"]);

                        // IPAddress comes back as a string array; null means no addresses are
                        // assigned.
                        if (mObj1["IPAddress"] != null)
                        {
                            networks[i].networkAdapterConfiguration[j].IPCollection = new IpCollection[((string[])mObj1["IPAddress"]).Length];

                            int k = 0;
                            // Each address keeps its position: an adapter with two addresses gets
                            // entries numbered 0 and 1 in the order WMI returned them.
                            foreach (string ip in ((string[])mObj1["IPAddress"]))
                            {
                                networks[i].networkAdapterConfiguration[j].IPCollection[k].Number = k;
                                networks[i].networkAdapterConfiguration[j].IPCollection[k].IP = ip;
                                k++;
                            }
                        }
                        else
                        {
                            // An empty array instead of null lets callers loop over IPCollection
                            // without a null check.
                            networks[i].networkAdapterConfiguration[j].IPCollection = new IpCollection[0];
                        }
                        j++;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("{0}", ex));
            }
        }

        /// <summary>
        /// Информация о операционной системе
        /// </summary>
        void GetSystemOSInformation()
        {
            // Each returned instance overwrites the same fields, so if more than one is returned
            // the last one's values remain.
            foreach (ManagementObject ManagementObject in new ManagementClass(new ManagementPath("Win32_OperatingSystem"), null).GetInstances())
            {
                try
                {
                    computerName = string.Format("{0}", ManagementObject["CSName"]);
                    oSCaption = string.Format("{0}", ManagementObject["Caption"]);
                    // Version and CSDVersion are joined by a space; when there is no service pack
                    // the text ends with a trailing space.
                    oSVersion = string.Format("{0} {1}", ManagementObject["Version"], ManagementObject["CSDVersion"]);
                    oSManufacturer = string.Format("{0}", ManagementObject["Manufacturer"]);
                    oSBuildType = string.Format("{0}", ManagementObject["BuildType"]);
                    registeredUser = string.Format("{0}", ManagementObject["RegisteredUser"]);
                    organization = string.Format("{0}", ManagementObject["Organization"]);
                    serialNumber = string.Format("{0}", ManagementObject["SerialNumber"]);
                    // InstallDate and LastBootUpTime arrive as WMI datetime strings, which
                    // GetInstallTime and GetWorkingTime reformat into readable text.
                    installDate = GetInstallTime(string.Format("{0}", ManagementObject["InstallDate"]));
                    workingTime = GetWorkingTime(string.Format("{0}", ManagementObject["LastBootUpTime"]));
                    windowsDirectory = string.Format("{0}", ManagementObject["WindowsDirectory"]);
                    systemFolder = string.Format("{0}", ManagementObject["SystemDirectory"]);
                    systemDevice = string.Format("{0}", ManagementObject["SystemDevice"]);
                    // Unlike the lines below, this uses ToString directly, so a null value throws
                    // here instead of reaching GetMemorySize as "".
                    totalVisibleMemorySize = GetMemorySize(ManagementObject["TotalVisibleMemorySize"].ToString());
                    freePhysicalMemory = GetMemorySize(string.Format("{0}", ManagementObject["FreePhysicalMemory"]));
                    totalVirtualMemorySize = GetMemorySize(string.Format("{0}", ManagementObject["TotalVirtualMemorySize"]));
                    freeVirtualMemory = GetMemorySize(string.Format("{0}", ManagementObject["FreeVirtualMemory"]));
                    // OSLanguage is a decimal number in text form; GetLanguage matches it against
                    // hexadecimal registry value names.
                    oSLanguage = GetLanguage(string.Format("{0}", ManagementObject["OSLanguage"]));
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Ошибка при извлечении параметра ОС: {0}", ex));
                }
            }
        }

        /// <summary>
        /// Информация о BIOS
        /// </summary>
        void GetSystemBIOSInformation()
        {
            foreach (ManagementObject ManagementObject in new ManagementClass(new ManagementPath("Win32_BIOS"), null).GetInstances())
            {
                try
                {
                    biosVersion = string.Format("{0}", ManagementObject["Version"]);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Ошибка при извлечении параметра BIOS: {0}", ex));
                }
            }

        }
        /// <summary>
        /// Информация о компьютере
        /// </summary>
        void GetComputerSystemInformation()
        {
            foreach (ManagementObject ManagementObject in new ManagementClass(new ManagementPath("Win32_ComputerSystem"), null).GetInstances())
            {
                try
                {
                    sysManufacturer = string.Format("{0}", ManagementObject["Manufacturer"]);
                    sysModel = string.Format("{0}", ManagementObject["Model"]);
                    systype = string.Format("{0}", ManagementObject["SystemType"]);
                    // int.Parse on ToString means a missing NumberOfProcessors throws rather than
                    // defaulting to zero.
                    processorCount = int.Parse(ManagementObject["NumberOfProcessors"].ToString());
                    domain = string.Format("{0}", ManagementObject["Domain"]);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Ошибка при извлечении параметра системы: {0}", ex));
                }
            }
        }

        /// <summary>
        /// Информация о процессорах
        /// </summary>
        void GetProcessorsInformation()
        {
            try
            {
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(new ObjectQuery("Select Caption, CurrentClockSpeed, Manufacturer from Win32_Processor"));
                ManagementObjectCollection moColl = Searcher.Get();
                // With fewer processor rows than processorCount the trailing slots keep default
                // values; with more, indexing past the end throws and is wrapped below.
                processors = new Processor[processorCount];

                int i = 0;
                foreach (ManagementObject mObj in moColl)
                {
                    processors[i].number = i;
                    // Caption is trimmed because WMI may pad it with spaces; Manufacturer is
                    // stored as returned.
                    processors[i].caption = mObj["Caption"].ToString().Trim();
                    processors[i].manufacturer = mObj["Manufacturer"].ToString();
                    processors[i].speed = uint.Parse(mObj["CurrentClockSpeed"].ToString());
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ошибка при извлечении параметра процессора: {0}", ex));
            }

        }
        /// <summary>
        /// Инфромация о часовом поясе
        /// </summary>
        void GetTimeZoneInformation()
        {
            try
            {
                // Any further instance overwrites timeZone, so the last Caption returned is kept.
                foreach (ManagementObject ManagementObject in new ManagementClass(new ManagementPath("Win32_TimeZone"), null).GetInstances())
                {
                    timeZone = string.Format("{0}", ManagementObject["Caption"]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ошибка при извлечении параметра часового пояса: {0}", ex));
            }
        }

        /// <summary>
        /// Информация об установленных исправлениях
        /// </summary>
        void GetUpdatesInformation()
        {
            try
            {
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(new ObjectQuery("Select HotFixID, FixComments from Win32_QuickFixEngineering"));
                ManagementObjectCollection moColl = Searcher.Get();
                // Count walks the collection once; the foreach below enumerates it again to fill
                // the array.
                updatesCount = moColl.Count;
                updates = new Update[updatesCount];

                int i = 0;
                foreach (ManagementObject mObj in moColl)
                {
                    updates[i].number = i;
                    updates[i].hotFixID = string.Format("{0}", mObj["HotFixID"]);
                    updates[i].fixComment = string.Format("{0}", mObj["FixComments"]);
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Ошибка при извлечении параметра исправления: {0}", ex));
            }
        }

        /// <summary>
        /// Конверт. В Мб и обрезает доли
        /// </summary>
        int GetMemorySize(string size)
        {
            // Integer division drops the remainder: "8388608" becomes 8192, and "1536" becomes 1.
            // An empty string or a value above int.MaxValue makes int.Parse throw.
            return int.Parse(size) / 1024;
        }

        /// <summary>
        /// Возвращает время инсталции ОС
        /// </summary>
        string GetInstallTime(string installTime)
        {
            // Keeps only the part before the first '.', the 14-digit date and time; the fraction
            // and the UTC offset after it are discarded.
            installTime = installTime.Split(".".ToCharArray())[0];


            DateTime dtInsTime = GetTimeByString(installTime);

            // Parts are printed without zero padding, so day 5 of month 3 at 9:04:07 gives
            // "5.3.<year>, 9:4:7".
            return string.Format("{0}.{1}.{2}, {3}:{4}:{5}", dtInsTime.Day, dtInsTime.Month, dtInsTime.Year, dtInsTime.Hour, dtInsTime.Minute, dtInsTime.Second);

        }
        /// <summary>
        /// Возвращает время наработки ОС
        /// </summary>
        string GetWorkingTime(string lastBoot)
        {
            // As in GetInstallTime, the fraction and UTC offset are dropped, so the boot time is
            // read as plain local time.
            lastBoot = lastBoot.Split(".".ToCharArray())[0];

            DateTime dtBoot = GetTimeByString(lastBoot);


            TimeSpan ts;
            DateTime currTime = DateTime.Now;

            // Subtract ignores DateTime.Kind, so the difference is simply current local time minus
            // the parsed boot time.
            ts = currTime.Subtract(dtBoot);

            // Days counts whole days while Hours, Minutes and Seconds are the remainders: 26 h 3
            // min 4 s of uptime gives "1дн., 2час., 3мин., 4сек.".
            return string.Format("{0}дн., {1}час., {2}мин., {3}сек.", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);


        }
        /// <summary>
        /// Разбирает таймовую строку на составляющие.
        /// </summary>
        DateTime GetTimeByString(string str)
        {
            try
            {
                // Fields are read by fixed position, four digits for the year and two each for the
                // rest; a string shorter than 14 characters or with non-digits throws.
                int year = int.Parse(str.Substring(0, 4));
                int month = int.Parse(str.Substring(4, 2));
                int day = int.Parse(str.Substring(6, 2));
                int hour = int.Parse(str.Substring(8, 2));
                int minute = int.Parse(str.Substring(10, 2));
                int second = int.Parse(str.Substring(12, 2));

                // Invalid combinations such as month 13 also throw from the DateTime constructor
                // and reach the same catch.
                return new DateTime(year, month, day, hour, minute, second);
            }
            catch { throw new Exception("Ошибка при переводе!"); }
        }
        /// <summary>
        /// Определяет язык ОС
        /// </summary>
        string GetLanguage(string p)
        {
            string language;
            try
            {
                // Value names under this key are language codes in hexadecimal; the data of each
                // value is the string returned on a match.
                using (RegistryKey rfc1766Key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\MIME\Database\Rfc1766", false))
                {
                    // If the key cannot be opened, rfc1766Key is null and this line throws, which
                    // the catch below wraps.
                    foreach (string str in rfc1766Key.GetValueNames())
                    {
                        // The value name is parsed as hexadecimal and p as decimal, so name "0419"
                        // (0x419) matches p "1049". A value name that is not valid hex makes the
                        // parse throw.
                        if (uint.Parse(str, NumberStyles.AllowHexSpecifier) == uint.Parse(p))
                        {
                            // Returning inside the using block still disposes the registry key.
                            return rfc1766Key.GetValue(str).ToString();
                        }
                    }
                }

                // Reached only when no value name matches, so callers get the literal "unknow"
                // instead of null.
                language = "unknow";
            }
            catch(Exception ex )
            {
                throw new Exception(string.Format("При получения языка возникла ошибка: {0}", ex));
            }

            return language ;
        }
    }
}
