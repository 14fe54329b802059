/*
 * Lets the user edit the diagram site's default page settings in the standard page setup dialog.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Drawing;
    using System.Windows.Forms;
    using Garvefen.FM.Client.Design;
    /// <summary>
    /// Команда вызова диалога свойств страницы.
    /// </summary>
    public class CommandPageSetup : DiagramEditorCommand
    {
        public CommandPageSetup(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgPageSetupDialod];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        public override void Execute()
        {
           PageSetupDialog psd = new PageSetupDialog();
           // EnableMetric makes the dialog convert margins shown in millimetres to and from
           // hundredths of an inch.
           psd.EnableMetric = true;
           psd.PageSettings = Diagram.Site.DefaultSettings.DafaultPageSettings;
           // The chosen settings are stored back only when the dialog closes with OK.
           if (psd.ShowDialog() == DialogResult.OK)
               Diagram.Site.DefaultSettings.DafaultPageSettings = psd.PageSettings;
        }
    }
}
