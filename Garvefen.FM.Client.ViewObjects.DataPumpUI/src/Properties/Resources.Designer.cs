namespace Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties
{
    /// <summary>
    /// Строго типизированный доступ к ресурсам модуля (картинки).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.DataPumpUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap pump_DataPump_16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pump_DataPump_16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap pump_DataPump_24
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pump_DataPump_24", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap InQueue
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("InQueue", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Skipped
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Skipped", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Lock
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Lock", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Start
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Start", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Cross2
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Cross2", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Check3
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Check3", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Check
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Check", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap ProtectForm
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ProtectForm", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap CD16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("CD16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Floppy16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Floppy16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Drive16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Drive16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap SharedDrive16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SharedDrive16", resourceCulture))); }
        }
    }
}
