using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Gui;
using Garvefen.FM.Common.Templates;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinTree;

namespace GarvefenFM.Tests
{
    /// <summary>The "Отчеты системы" panel: its items, the reports tree and the report files it makes.</summary>
    public sealed partial class WorkplaceSession
    {
        private ReportsNavigation reportsNavigation;

        /// <summary>Adds the panel and shows it.</summary>
        public void AddReportsPanel()
        {
            reportsNavigation = new ReportsNavigation();
            Workplace.AddNavigation(reportsNavigation);
            Workplace.SwitchTo(reportsNavigation.Caption);
            Application.DoEvents();
        }

        public UltraExplorerBarItem ReportsItem(string key)
        {
            return AllControls(reportsNavigation).OfType<UltraExplorerBar>().Single().Groups.Cast<UltraExplorerBarGroup>()
                .SelectMany(g => g.Items.Cast<UltraExplorerBarItem>()).Single(i => i.Key == key);
        }

        /// <summary>Clicks the panel's item, as the user does; the view it opens is the active one.</summary>
        public void OpenReportsItem(string key)
        {
            ((Button)reportsNavigation.Controls.Find(key, true).Single()).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Double-clicks a node of the reports tree.</summary>
        public void DoubleClickNode(UltraTreeNode node, params System.Action<Form>[] answers)
        {
            UltraTree tree = (UltraTree)node.TreeView;
            System.Drawing.Rectangle bounds = node.Bounds;
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 2, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2, 0);
            Run(() => typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { click }), answers);
        }

        /// <summary>The report file made last under that caption.</summary>
        public static string LastReport(string caption)
        {
            return new DirectoryInfo(TemplatesDocumentsHelper.DocumentsFolder).GetFiles(caption + " *")
                .OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
        }
    }
}
