namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Узел дерева патча: куб.
    /// </summary>
    public class CubeForScript : BaseTreeNode
    {
        public CubeForScript(AMOCube amoObject, SMOCube smoObject)
            : base(amoObject, smoObject)
        {
        }
    }
}
