// Stand-in for the Infragistics images collection of a tree node, written for this project.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>Images left of a node's text; the TreeView shows the first one, put in its ImageList.</summary>
    public class NodeImagesCollection : Collection<Image>
    {
        private readonly UltraTreeNode node;

        internal NodeImagesCollection(UltraTreeNode node)
        {
            this.node = node;
        }

        protected override void InsertItem(int index, Image item)
        {
            base.InsertItem(index, item);
            if (Count > 1 || node.TreeView == null)
                return;
            if (node.TreeView.ImageList == null)
                node.TreeView.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            node.TreeView.ImageList.Images.Add(item);
            node.ImageIndex = node.SelectedImageIndex = node.TreeView.ImageList.Images.Count - 1;
        }
    }
}
