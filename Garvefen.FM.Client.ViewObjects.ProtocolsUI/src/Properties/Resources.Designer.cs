namespace Garvefen.FM.Client.ViewObjects.ProtocolsUI.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.ProtocolsUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap log_Main_16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("log_Main_16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap log_Main_24
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("log_Main_24", resourceCulture))); }
        }
    }
}
