// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A node of a tree.
    /// </summary>
    internal class TreeNode<T> : ITreeNode<T>
    {
        public TreeNode(T dataValue)
        {
            DataValue = dataValue;
            Nodes = new Dictionary<int, ITreeNode<T>>();
        }

        public ITreeNode<T> Parent { get; private set; }

        public IDictionary<int, ITreeNode<T>> Nodes { get; private set; }

        public T DataValue { get; private set; }

        public void Add(int id, TreeNode<T> child)
        {
            child.Parent = this;
            Nodes.Add(id, child);
        }
    }
}
