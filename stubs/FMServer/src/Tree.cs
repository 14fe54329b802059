// Part of the stand-in for the FM application server, written for this project.
using System.Collections.Generic;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A tree: every node by its ID.
    /// </summary>
    internal class Tree<T> : ITree<T>
    {
        public Tree()
        {
            Nodes = new Dictionary<int, ITreeNode<T>>();
        }

        public IDictionary<int, ITreeNode<T>> Nodes { get; private set; }
    }
}
