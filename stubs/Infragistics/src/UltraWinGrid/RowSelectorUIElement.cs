// Stand-in for the Infragistics grid UI elements, written for this project.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The row selector of a row (the box left of the row).</summary>
    public class RowSelectorUIElement : UIElement
    {
        internal RowSelectorUIElement(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }
    }

    /// <summary>A cell of a row.</summary>
    public class CellUIElement : UIElement
    {
        internal CellUIElement(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; private set; }

        public override object GetContext(System.Type type)
        {
            return type.IsInstanceOfType(Cell) ? Cell : null;
        }
    }
}
