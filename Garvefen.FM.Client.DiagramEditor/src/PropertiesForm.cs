/*
 * Hosts one PropertyGrid that fills the whole window and is exposed through the PropertyGrid
 * property, so callers choose what it shows.
 */
using System.Windows.Forms;

namespace Garvefen.FM.Client.DiagramEditor
{
    /// <summary>
    /// Окно свойств элемента диаграммы.
    /// </summary>
    public class PropertiesForm : Form
    {
        private readonly PropertyGrid propertyGrid = new PropertyGrid();

        public PropertiesForm()
        {
            Text = "Свойства";
            propertyGrid.Dock = DockStyle.Fill;
            Controls.Add(propertyGrid);
        }

        public PropertyGrid PropertyGrid
        {
            get { return propertyGrid; }
        }
    }
}
