namespace Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.DataSourcesUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap pump_DataSources_16
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pump_DataSources_16", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap pump_DataSources_24
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("pump_DataSources_24", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap AddSource
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("AddSource", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap GetDependedData
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("GetDependedData", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap databases_arrow
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("databases_arrow", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap SourceOpened
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SourceOpened", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap SourceLocked
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SourceLocked", resourceCulture))); }
        }
    }
}
