// Stand-in for the Infragistics grid Selected object, written for this project.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class Selected
    {
        private readonly DataGridView view;

        internal Selected(DataGridView view)
        {
            this.view = view;
        }

        /// <summary>The selected rows in shown order.</summary>
        public ReadOnlyCollection<UltraGridRow> Rows
        {
            get
            {
                List<UltraGridRow> rows = new List<UltraGridRow>();
                foreach (DataGridViewRow viewRow in view.Rows)
                    if (viewRow.Selected)
                        rows.Add((UltraGridRow)viewRow.Tag);
                return rows.AsReadOnly();
            }
        }
    }
}
