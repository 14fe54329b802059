/*
 * Prints the diagram through a PrintForm: each command renders the diagram into a metafile via
 * Site.CmdHelper.GetMetafile, passes it to PrintForm.Print and shows the form's Ppd dialog.
 * Instance runs before InitializeMetafile in both Execute methods. The one-page command renders
 * with no scroll offset at scale 1.0, while the preview command uses the current scroll position
 * and zoom.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using Garvefen.FM.Client.DiagramEditor.Tools;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Команда вывода на печать одной страницы.
    /// </summary>
    public class CommandPrintOnePage : DiagramEditorCommand
    {
         private PrintForm printForm;
        public CommandPrintOnePage(AbstractDiagram diagram)
            : base(diagram)
        {
            printForm = new PrintForm(Diagram.Site);
            printForm.Command = this;
            Image = Diagram.Site.ImageList[Images.imgPrintOnPage];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            printForm.Instance();
            InitializeMetafile();
            printForm.Ppd.ShowDialog();
        }
        public void InitializeMetafile()
        {
            // IsOnePage is set before Print receives the metafile; Size.Empty with scale 1.0
            // renders the diagram without scroll offset or zoom.
            printForm.IsOnePage =  true;
            printForm.Print(Diagram.Site.CmdHelper.GetMetafile(Size.Empty, 1.0f));
        }    
    }
    /// <summary>
    /// Команда вывода на печать нескольких страниц.
    /// </summary>
    public class CommandPrintPreview : DiagramEditorCommand
    {
        private PrintForm printForm;
        /// <summary>
        /// Конструктор.
        /// </summary>
        public CommandPrintPreview(AbstractDiagram diagram)
            : base(diagram)
        {
            printForm = new PrintForm(Diagram.Site);
            Image = Diagram.Site.ImageList[Images.imgPrintPreview];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            printForm.Instance();           
            InitializeMetafile();
            printForm.Ppd.ShowDialog();
        }
        public void InitializeMetafile()
        {
            printForm.IsOnePage = false;
            Size scrollOffset = new Size(Diagram.Site.AutoScrollPosition);
            // The zoom percentage becomes a scale factor, e.g. ZoomFactor 150 gives 1.5, and the
            // offset follows AutoScrollPosition, so the current scroll state carries into the
            // preview.
            Metafile mf = Diagram.Site.CmdHelper.GetMetafile(scrollOffset, Diagram.Site.ZoomFactor / 100f);
            printForm.Print(mf);
        }   
    }
}
