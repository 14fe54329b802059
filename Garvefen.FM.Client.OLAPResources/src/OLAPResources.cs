/*
 * Holds shared OLAP UI resources as lazily created single instances: each property builds its
 * object on the first get and returns that same instance afterwards. Both image lists are built by
 * CreateImageList from the same three named images and differ only in size.
 */
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Garvefen.FM.Client.OLAPResources
{
    /// <summary>
    /// Общие ресурсы инструментов OLAP: списки картинок (16 и 32 точки, ключ - имя картинки) и
    /// общий диалог выбора файла.
    /// </summary>
    public static class OLAPResources
    {
        /// <summary>
        /// These names are both the resource keys and the image keys in each list, so callers can
        /// pick an image by name, such as Ok.
        /// </summary>
        private static readonly string[] imageNames = { "Error", "Warning", "Ok" };
        private static ImageList imageListSmall;
        private static ImageList imageListMain;
        private static OpenFileDialog openFileDialog;

        public static ImageList ImageListSmall
        {
            get { return imageListSmall ?? (imageListSmall = CreateImageList(16)); }
        }

        public static ImageList ImageListMain
        {
            get { return imageListMain ?? (imageListMain = CreateImageList(32)); }
        }

        public static OpenFileDialog OpenFileDialog
        {
            get { return openFileDialog ?? (openFileDialog = new OpenFileDialog()); }
        }

        private static ImageList CreateImageList(int size)
        {
            ResourceManager resources = new ResourceManager("Garvefen.FM.Client.OLAPResources.Properties.Resources", typeof(OLAPResources).Assembly);
            ImageList imageList = new ImageList();
            // ImageList scales each added image to this size, so the 16 and 32 point lists share
            // the same source pictures.
            imageList.ImageSize = new Size(size, size);
            foreach (string name in imageNames)
                imageList.Images.Add(name, (Image)resources.GetObject(name));
            return imageList;
        }
    }
}
