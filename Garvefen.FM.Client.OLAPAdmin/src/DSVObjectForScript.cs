namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Узел дерева патча: представление источника данных.
    /// </summary>
    public class DSVObjectForScript : BaseTreeNode
    {
        public DSVObjectForScript(AMODSV amoObject, SMODSV smoObject)
            : base(amoObject, smoObject)
        {
        }
    }
}
