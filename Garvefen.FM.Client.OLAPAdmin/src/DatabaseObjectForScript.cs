namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Узел дерева патча: база данных.
    /// </summary>
    public class DatabaseObjectForScript : BaseTreeNode
    {
        public DatabaseObjectForScript(AMODatabase amoObject, SMODatabase smoObject)
            : base(amoObject, smoObject)
        {
        }
    }
}
