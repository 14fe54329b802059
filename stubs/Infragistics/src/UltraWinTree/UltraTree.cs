// Stand-in for the Infragistics UltraTree control, written for this project: a WinForms TreeView
// holding UltraTreeNode items, with the members the code calls.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);

    public class SelectEventArgs : EventArgs
    {
        internal SelectEventArgs(SelectedNodesCollection newSelections)
        {
            NewSelections = newSelections;
        }

        public SelectedNodesCollection NewSelections { get; private set; }
    }

    public class SelectedNodesCollection : System.Collections.ObjectModel.ReadOnlyCollection<UltraTreeNode>
    {
        internal SelectedNodesCollection(params UltraTreeNode[] nodes) : base(nodes)
        {
        }
    }

    /// <summary>Settings applied to nodes: their look.</summary>
    public class Override
    {
        private readonly Appearance nodeAppearance = new Appearance();

        public Override()
        {
        }

        /// <summary>
        /// Only ForeColor reaches the node in this stub; in UltraTree the node appearance also
        /// applies back color, font and image.
        /// </summary>
        internal Override(UltraTreeNode node)
        {
            nodeAppearance.Changed += delegate { node.ForeColor = nodeAppearance.ForeColor; };
        }

        public Appearance NodeAppearance
        {
            get { return nodeAppearance; }
        }
    }

    public class UltraTree : TreeView, ISupportInitialize
    {
        private readonly TreeNodesCollection nodes;

        public UltraTree()
        {
            nodes = new TreeNodesCollection(base.Nodes);
            Override = new Override();
            base.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                if (AfterSelect != null)
                    AfterSelect(this, new SelectEventArgs(new SelectedNodesCollection((UltraTreeNode)e.Node)));
            };
        }

        public new TreeNodesCollection Nodes
        {
            get { return nodes; }
        }

        public Override Override { get; set; }

        public UltraTreeNode GetNodeFromPoint(System.Drawing.Point point)
        {
            return GetNodeAt(point) as UltraTreeNode;
        }

        public new event AfterNodeSelectEventHandler AfterSelect;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>The child nodes of a tree or of a node.</summary>
    public class TreeNodesCollection : System.Collections.Generic.IEnumerable<UltraTreeNode>
    {
        private readonly TreeNodeCollection nodes;

        internal TreeNodesCollection(TreeNodeCollection nodes)
        {
            this.nodes = nodes;
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public UltraTreeNode this[int index]
        {
            get { return (UltraTreeNode)nodes[index]; }
        }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            nodes.Add(node);
            return node;
        }

        public UltraTreeNode Add(string text)
        {
            return Add(new UltraTreeNode(text));
        }

        /// <summary>Adds a node with a key (its Name).</summary>
        public UltraTreeNode Add(string key, string text)
        {
            return Add(new UltraTreeNode(text) { Name = key });
        }

        public void Clear()
        {
            nodes.Clear();
        }

        public System.Collections.Generic.IEnumerator<UltraTreeNode> GetEnumerator()
        {
            return nodes.Cast<UltraTreeNode>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
