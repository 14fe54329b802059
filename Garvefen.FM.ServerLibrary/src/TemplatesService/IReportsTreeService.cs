namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Служба дерева отчетов.
    /// </summary>
    public interface IReportsTreeService
    {
        /// <summary>
        /// Дерево системных отчетов (шаблоны типа Report).
        /// </summary>
        ITree<ITemplateReport> GetSystemReportsTree();
    }
}
