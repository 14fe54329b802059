/*
 * Registers COM type libraries found in the executable's own folder, in three stages whose console
 * messages are in Russian. Main builds a Reg and calls Register, which registers an existing
 * Planing.tlb, exports a type library from the server library assembly and registers it, then
 * launches regasm for the COM wrapper dll. Register sets the AddinPath and TlbName fields, and
 * registerTlb reads them, so registerTlb only works after Register has set them. A failed stage
 * prints a message and clears the result without stopping later stages, except that a missing
 * server library dll returns false at once and skips regasm.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace RegisterSvrLib
{
    class Program
    {
        static void Main(string[] args)
        {
            Reg reg = new Reg();
            reg.Register();
            // Holds the console open so the messages can be read; regasm runs as a separate
            // process and is not waited on, so its output may appear after this.
            Console.ReadLine();
        }
    }

    public class Reg
    {
        private string AddinPath;
        private string DllName;
        private string TlbName;

        [DllImport("oleaut32.dll", EntryPoint = "LoadTypeLibEx", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void LoadTypeLibEx(string strTypeLibName, REGKIND regKind, out System.Runtime.InteropServices.ComTypes.ITypeLib TypeLib);

        [DllImport("oleaut32.dll", EntryPoint = "RegisterTypeLib", CharSet = CharSet.Unicode, PreserveSig = false)]
        private static extern void RegisterTypeLib(System.Runtime.InteropServices.ComTypes.ITypeLib TypeLib, string szFullPath, string szHelpDirs);

        public bool Register()
        {
            // GetDirectoryName leaves off the trailing separator except for a drive root such as
            // "C:\", so the next line adds one only when it is missing, which keeps the file name
            // concatenations below valid.
            AddinPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            bool isOk;
            if (!AddinPath.EndsWith("\\")) AddinPath += "\\";
            TlbName = AddinPath + "Planing.tlb";

            try
            {
                isOk = registerTlb(TlbName);
                if (!isOk)
                {
                    Console.WriteLine("Ошибка при регистрации библиотеки типов Planing.tlb");
                }
                else
                {
                    Console.WriteLine("Библиотека типов Planing.tlb зарегистрирована");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Ошибка при регистрации библиотеки типов Planing.tlb " + e.Message);
                isOk = false;
            }
            Console.WriteLine();
            //Создадим библиотеку типов для сборки Garvefen.FM.ServerLibrary.dll
            //и зарегистрируем ее
            DllName = AddinPath + "Garvefen.FM.ServerLibrary.dll";
            // This early return skips the regasm stage even if Planing.tlb was registered.
            if (!File.Exists(DllName))
            {
                Console.WriteLine("Сборка Garvefen.FM.ServerLibrary.dll не найдена.");
                return false;
            }
            TlbName = AddinPath + "Garvefen.FM.ServerLibrary.TLB";
            // Removes a stale library so the export writes a fresh file.
            if (File.Exists(TlbName))
                File.Delete(TlbName);
            try
            {
	        Assembly asm = System.Reflection.Assembly.LoadFile(DllName);
	
	        ConversionEventHandler eventHandler = new ConversionEventHandler();
	        TypeLibConverter tlbconv = new TypeLibConverter();
            // The converter returns a writable type library object; SaveAllChanges is what writes
            // it to TlbName, and without it registerTlb would find no file.
            ITypeLibInterface createdTypeLib = (ITypeLibInterface)tlbconv.ConvertAssemblyToTypeLib(
                asm, TlbName, TypeLibExporterFlags.None, eventHandler);
	        createdTypeLib.SaveAllChanges();
            
            // An exception here is caught below, so regasm still runs.
            if (!registerTlb(TlbName))
            {
                Console.WriteLine("Ошибка при регистрации библиотеки типов Garvefen.FM.ServerLibrary.TLB");
                isOk = false;
            }
            else
            {
                Console.WriteLine("Библиотека типов Garvefen.FM.ServerLibrary.TLB зарегистрирована");
            }
            }
            catch (Exception e)
            {
                Console.WriteLine("Ошибка при регистрации библиотеки типов Garvefen.FM.ServerLibrary.TLB " + e.Message);
                isOk = false;
            }
            Console.WriteLine();
            //окончательно заpегистрируем Garvefen.FM.PlaningProviderCOMWrapper.dll 
            // запустив regasm.exe		
             
            try
            {
                // Derives the Windows folder from the system folder, e.g. "C:\WINDOWS\SYSTEM32"
                // becomes "C:\WINDOWS". Upper-casing first lets the case-sensitive Replace match.
                string str = System.Environment.SystemDirectory.ToUpper();
                if (str.EndsWith("\\SYSTEM32", true, System.Globalization.CultureInfo.CurrentCulture))
                    str = str.Replace("\\SYSTEM32", string.Empty);

                // With "C:\WINDOWS" this yields
                // "C:\WINDOWS\microsoft.net\framework\v2.0.50727\regasm".
                string strRegAsm = string.Format("{0}\\microsoft.net\\framework\\v2.0.50727\\regasm",
                    str);

                // The wrapper dll and tlb are relative names, so they resolve against the
                // working directory, which is set to AddinPath.
                ProcessStartInfo info = new ProcessStartInfo(strRegAsm,
                    "Garvefen.FM.PlaningProviderCOMWrapper.dll /tlb:Garvefen.FM.PlaningProviderCOMWrapper.tlb /codebase");
                info.UseShellExecute = false;
                info.WorkingDirectory = AddinPath;
                // isOk only reflects whether the process could be started, not regasm's exit code.
                Process.Start(info);

            }
            catch (Exception e)
            {
                isOk = false;
                Console.WriteLine("Ошибка при регистрации библиотеки типов Garvefen.FM.PlaningProviderCOMWrapper.tlb " + e.Message);
            }
            return isOk;

        }

        //-------------------------------------------------------------------------
        /// <summary> загрузка и регистрация Tlb</summary>
        private bool registerTlb(string tlbName)
        {
    #pragma warning disable 219      
            System.Runtime.InteropServices.ComTypes.ITypeLib TypeLib = null;
    #pragma warning restore 219	
    		
            // PreserveSig=false turns a failing HRESULT into an exception, which reaches
            // Register's catch blocks. REGKIND_REGISTER asks LoadTypeLibEx to register the library
            // while loading it.
            LoadTypeLibEx(tlbName, REGKIND.REGKIND_REGISTER, out TypeLib);
    	    if ((TypeLib == null) || (!Marshal.IsComObject(TypeLib)))
                return false;		
            RegisterTypeLib(TypeLib, TlbName, AddinPath);
            // Releases the runtime wrapper so the type library file is not held open.
            Marshal.ReleaseComObject(TypeLib);
            return true;
        }


        //Перечисление для загрузки библиотеки типов
        internal enum REGKIND
        {
            /// <summary>
            /// The numbering 0, 1, 2 must match the values LoadTypeLibEx expects.
            /// </summary>
            REGKIND_DEFAULT = 0,
            REGKIND_REGISTER,
            REGKIND_NONE
        }



        /// <summary>
        /// Supplies the notification sink that ConvertAssemblyToTypeLib requires; it ignores every
        /// export event and returns null for every referenced assembly.
        /// </summary>
        internal class ConversionEventHandler : ITypeLibExporterNotifySink
        {
            public void ReportEvent( ExporterEventKind eventKind, int eventCode, string eventMsg)
            {
                // No op.
            }

            public Object ResolveRef(Assembly asm )
            {
                return null;
            }
        }

        /// <summary>
        /// Declares the standard ICreateTypeLib IID. Methods are bound by vtable slot, so the
        /// parameterless stubs only hold their places in declaration order so that SaveAllChanges,
        /// the one method called, maps to the right slot.
        /// </summary>
        [ComVisible(false), ComImport,
        Guid("00020406-0000-0000-C000-000000000046"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface ITypeLibInterface
        {
            //Expose the actual COM methods we care about.
            void CreateTypeInfo();
            void SetName();
            void SetVersion();
            void SetGuid();
            void SetDocString();
            void SetHelpFileName();
            void SetHelpContext();
            void SetLcid();
            void SetLibFlags();
            void SaveAllChanges();
        }

          

    }
}
