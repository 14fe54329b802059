// Stand-in for the Infragistics UltraTreeNode, written for this project: a WinForms TreeNode.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public class UltraTreeNode : TreeNode
    {
        private readonly TreeNodesCollection nodes;
        private readonly Override nodeOverride;
        private readonly NodeImagesCollection leftImages;

        public UltraTreeNode()
            : this(string.Empty)
        {
        }

        public UltraTreeNode(string text)
            : base(text)
        {
            nodes = new TreeNodesCollection(base.Nodes);
            nodeOverride = new Override(this);
            leftImages = new NodeImagesCollection(this);
        }

        public string Key
        {
            get { return Name; }
        }

        public new TreeNodesCollection Nodes
        {
            get { return nodes; }
        }

        public new UltraTreeNode Parent
        {
            get { return (UltraTreeNode)base.Parent; }
        }

        public Override Override
        {
            get { return nodeOverride; }
        }

        /// <summary>Images drawn left of the text, in order.</summary>
        public NodeImagesCollection LeftImages
        {
            get { return leftImages; }
        }

        public bool Selected
        {
            get { return TreeView != null && TreeView.SelectedNode == this; }
            // Setting false does nothing in this stub; in UltraTree it takes the node out of the
            // selection.
            set
            {
                if (value && TreeView != null)
                    TreeView.SelectedNode = this;
            }
        }
    }
}
