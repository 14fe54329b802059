using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Reports
{
    /// <summary>
    /// Где меню отчетов размещает свои кнопки: тулбар представления, его менеджер и картинки.
    /// </summary>
    public class ReportMenuParams
    {
        public ImageList il;
        public UltraToolbar tb;
        public UltraToolbarsManager tbManager;
    }
}
