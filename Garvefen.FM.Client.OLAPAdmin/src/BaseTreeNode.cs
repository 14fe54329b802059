using Infragistics.Win.UltraWinTree;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Узел дерева патча: объект патча и его представление для PropertyGrid.
    /// </summary>
    public class BaseTreeNode : UltraTreeNode
    {
        public BaseTreeNode(BaseAMOObject amoObject, SMOBaseObject smoObject)
            : base(amoObject.Name)
        {
            ControlOblect = smoObject;
        }

        /// <summary>Объект для PropertyGrid.</summary>
        public object SmoObject
        {
            get { return ControlOblect; }
        }

        public SMOBaseObject ControlOblect { get; private set; }
    }
}
