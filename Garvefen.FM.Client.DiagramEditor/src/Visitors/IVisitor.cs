namespace Garvefen.FM.Client.DiagramEditor.Visitors
{
    /// <summary>
    /// Обход элементов диаграммы.
    /// </summary>
    public interface IVisitor
    {
        void Visit(DiagramEntity diagramEntity);
    }
}
