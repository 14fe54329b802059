/*
 * Patch tree node for a dimension; the base node takes its caption from amoObject.Name and keeps
 * smoObject.
 */
namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Узел дерева патча: измерение.
    /// </summary>
    public class DimensionObjectForScript : BaseTreeNode
    {
        public DimensionObjectForScript(AMODimension amoObject, SMODimension smoObject)
            : base(amoObject, smoObject)
        {
        }
    }
}
