namespace Garvefen.FM.Client.OLAPAdmin.Properties
{
    /// <summary>
    /// Строго типизированный доступ к ресурсам (картинки дерева патча).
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
                    resourceMan = new global::System.Resources.ResourceManager("Garvefen.FM.Client.OLAPAdmin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap cube
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("cube", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap dimension
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("dimension", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap dsv
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("dsv", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap DB
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DB", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Inserted
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Inserted", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Delete
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Delete", resourceCulture))); }
        }

        internal static System.Drawing.Bitmap Edited
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Edited", resourceCulture))); }
        }
    }
}
