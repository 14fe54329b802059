namespace Garvefen.FM.Client.ViewObjects.GlobalConstsUI.Properties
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
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.ViewObjects.GlobalConstsUI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap consts_161
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("consts_161", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap consts_241
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("consts_241", resourceCulture))); }
        }
    }
}
