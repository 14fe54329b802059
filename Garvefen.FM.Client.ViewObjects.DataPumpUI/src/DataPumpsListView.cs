/*
 * Lays out the pump list view: the registry grid fills the top pane of a horizontal split, and the
 * panel for the selected program's screen fills the bottom pane.
 */
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win.UltraWinGrid;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Список программ закачки; под ним - экран управления выбранной программой.
    /// </summary>
    internal class DataPumpsListView : BaseView
    {
        internal UltraGrid ugPumpRegistry;
        internal Panel pPumpControl;

        public DataPumpsListView()
        {
            ugPumpRegistry = new UltraGrid { Dock = DockStyle.Fill, Name = "ugPumpRegistry" };
            pPumpControl = new Panel { Dock = DockStyle.Fill, Name = "pPumpControl" };
            // Panel1 is fixed, so when the view is resized the grid keeps its height and the
            // program screen takes the change.
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(ugPumpRegistry);
            split.Panel2.Controls.Add(pPumpControl);
            Controls.Add(split);
            Name = "DataPumpsListView";
            Text = "Закачки данных";
            Size = new Size(1000, 750);
            // With the view 750 pixels high, the grid gets the top 120 pixels and the rest goes to
            // the program screen.
            split.SplitterDistance = 120;
        }
    }
}
