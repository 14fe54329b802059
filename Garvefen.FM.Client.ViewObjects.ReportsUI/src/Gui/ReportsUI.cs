/*
 * View object that shows the system report templates as a tree and starts a report on
 * double-click. Initialize, after the base setup, takes the ReportsView control, hooks its tree's
 * double-click, gets the reports tree service from the active scheme and fills the tree once. The
 * fill goes down from the root templates recursively, adding one UI node per template with an icon
 * chosen by document type and storing that type in the node's Tag. The double-click handler reads
 * the Tag back and passes only documents, not folders, to ReportService along with the node key.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Common;
using Garvefen.FM.Client.ViewObjects.ReportsUI.Properties;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
    internal class ReportsUI : BaseViewObj
    {
        #region Fields

        protected ReportsView vo;

        private IReportsTreeService reportTreeService;

        private ReportService reportService;

        #endregion Fields

        #region Constructors

        internal ReportsUI(string key)
            : base(key)
        {
            Caption = "Отчеты";
        }

        #endregion Constructors

        #region Interface implementation

        public override Control Control
        {
            get { return fViewCtrl; }
        }

        protected override void SetViewCtrl()
        {
            if (null == fViewCtrl)
                fViewCtrl = new ReportsView();
        }

        public override void Initialize()
        {
            base.Initialize();

            // The service has to exist before the first double-click, so it is created here rather
            // than on demand.
            reportService = new ReportService();

            vo = (ReportsView) fViewCtrl;
            vo.tReports.MouseDoubleClick += tReports_MouseDoubleClick;

            reportTreeService = Workplace.ActiveScheme.ReportsTreeService;

            // Filling the tree needs reportTreeService, so this call comes after the service is
            // read.
            CreateTreeStructure();
        }

        #endregion Interface implementation

        #region Events

        private void tReports_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var tree = sender as UltraTree;
            // A click on empty space yields no node and is ignored.
            UltraTreeNode node = tree.GetNodeFromPoint(e.Location);
            if (null != node)
            {
                // PrepareTreeNode sets the Tag on every node this class adds, so the unboxing
                // succeeds. Unknown marks a folder: double-clicking a folder does nothing, while
                // an Excel 2007 template calls CreateReport with its key.
                var docType = (TemplateDocumentTypes)node.Tag;
                if (docType != TemplateDocumentTypes.Unknown)
                {
                    reportService.CreateReport(node.Key, Workplace);
                }
            }
        }

        #endregion Events

        #region Private methods

        private void CreateTreeStructure()
        {
            ITree<ITemplateReport> tree = reportTreeService.GetSystemReportsTree();

            // Only nodes with no parent start a branch here; their descendants are added through
            // each node's own Nodes by the recursive overload.
            foreach (ITreeNode<ITemplateReport> itemNode in tree.Nodes.Values.Where(w => w.Parent == null))
            {
                UltraTreeNode node = vo.tReports.Nodes.Add(itemNode.DataValue.Key, itemNode.DataValue.Caption);
                PrepareTreeNode(node, itemNode.DataValue.DocumentType);
                CreateTreeStructure(node, itemNode);
            }
        }

        /// <summary>
        /// Recursion goes as deep as the template tree; a leaf has no child nodes, so its loop adds
        /// nothing and the branch ends.
        /// </summary>
        private static void CreateTreeStructure(UltraTreeNode parentNode, ITreeNode<ITemplateReport> parentDataNode)
        {
            foreach (ITreeNode<ITemplateReport> itemNode in parentDataNode.Nodes.Values)
            {
                UltraTreeNode node = parentNode.Nodes.Add(itemNode.DataValue.Key, itemNode.DataValue.Caption);
                PrepareTreeNode(node, itemNode.DataValue.DocumentType);
                CreateTreeStructure(node, itemNode);
            }
        }

        /// <summary>
        /// Mdx and Mondrian share one icon, as do the three Word versions and the three Excel
        /// versions; a type not listed gets no icon.
        /// </summary>
        private static void PrepareTreeNode(UltraTreeNode node, TemplateDocumentTypes docType)
        {
            switch (docType)
            {
                case TemplateDocumentTypes.Unknown:
                    node.LeftImages.Add(Resources.Folder_icon);
                    break;

                case TemplateDocumentTypes.Linq:
                    node.LeftImages.Add(Resources.Document_Blank_icon);
                    break;

                case TemplateDocumentTypes.Mdx:
                case TemplateDocumentTypes.Mondrian:
                    node.LeftImages.Add(Resources.Mdx_Expert_icon);
                    break;

                case TemplateDocumentTypes.Word2003Document:
                case TemplateDocumentTypes.Word2007Document:
                case TemplateDocumentTypes.Word2010Document:
                    node.LeftImages.Add(Resources.Document_Microsoft_Word_icon);
                    break;

                case TemplateDocumentTypes.Excel2003Document:
                case TemplateDocumentTypes.Excel2007Document:
                case TemplateDocumentTypes.Excel2010Document:
                    node.LeftImages.Add(Resources.Document_Microsoft_Excel_icon);
                    break;
            }

            // The Tag is set after the switch for every type, including those without an icon,
            // which the double-click handler relies on.
            node.Tag = docType;
        }

        #endregion Private methods
    }
}
