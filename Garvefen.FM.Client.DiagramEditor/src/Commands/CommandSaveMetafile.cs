/*
 * Saves the diagram as an EMF file. Execute takes a device context from the site's Graphics to
 * serve as the metafile's reference and picks a file name from the window caption. It then either
 * writes straight under BaseDirectory's diagrams folder or asks the user through a save dialog.
 * SavePait then frees the screen device context and replays every entity's Draw into the metafile.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Garvefen.FM.Client.DiagramEditor.Tools;
    using Garvefen.FM.Client.Design;

    /// <summary>
    /// Команда записи метафайла.
    /// </summary>
    public class CommandSaveMetafile : DiagramEditorCommand
    {
        /// <summary>
        /// When non-empty, saving skips the dialog and writes at scale 1.0 into the diagrams
        /// subfolder of this directory.
        /// </summary>
        private string baseDirectory = string.Empty;
        
        public CommandSaveMetafile(AbstractDiagram diagram)
            : base(diagram)
        {
            Image = Diagram.Site.ImageList[Images.imgSaveAsMetafile];
            Image.MakeTransparent(Color.FromArgb(BaseCommand.transparentColor));
        }
        public string BaseDirectory
        {
            get { return baseDirectory; }
            set { baseDirectory = value; }
        }

        /// <summary>
        /// Выполнить команду.
        /// </summary>
        public override void Execute()
        {
            try
            {
                Size scrollOffset = new Size(Diagram.Site.AutoScrollPosition);
                Graphics g = Diagram.Site.CreateGraphics();
                IntPtr ptr = g.GetHdc();
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "EMF File(*.emf)|*.emf";
                string fileName = String.Empty;
                // The caption of the form two levels up serves as the default name, with a
                // trailing '*' dropped, e.g. "Plan*" becomes "Plan".
                if (Diagram.Site.Parent.Parent is Form)
                {                    
                    fileName = Diagram.Site.Parent.Parent.Text;
                    if (fileName[fileName.Length - 1] == '*')
                        fileName = fileName.Substring(0, fileName.Length - 1);
                    saveFileDialog.FileName = fileName + ".emf";
                 }
                // Characters not allowed in Windows file names become '_', e.g. "a/b" gives "a_b";
                // this cleaned name is what the BaseDirectory path uses.
                char[] rgch = {':', '/', '\\', '|', '*', '<', '>', '?', '"' };
                for (int j = 0; j < rgch.Length; j++)
                    if (fileName.IndexOf(rgch[j]) > -1)
                        fileName = fileName.Replace(rgch[j], '_');
                 
                Metafile mf;
                if (!String.IsNullOrEmpty(baseDirectory))
                {
                    mf = new Metafile(Path.Combine(Path.Combine(baseDirectory, "diagrams"), fileName + ".emf"), ptr);
                    SavePait(ref scrollOffset, ref g, ptr, mf, false);
                 }
                else if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    mf = new Metafile(saveFileDialog.FileName, ptr);
                    SavePait(ref scrollOffset, ref g, ptr, mf, true);
                }
            }
            catch(Exception ex)
            { 
                // Any failure is rethrown as a plain Exception whose message is the original's
                // full text, including its stack trace.
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// g is passed by ref because it is disposed and replaced with a Graphics over the
        /// metafile. With scale set, the zoom percentage is applied, e.g. 200 gives 2.0; otherwise
        /// the scale is 1.0. Every entity draws with the same scroll offset, and disposing the
        /// metafile Graphics ends the recording.
        /// </summary>
        private void SavePait(ref Size scrollOffset, ref Graphics g, IntPtr ptr, Metafile mf, bool scale)
        {
            g.ReleaseHdc(ptr);
            g.Dispose();
            
            g = Graphics.FromImage(mf);
            if (scale)
                g.ScaleTransform(Diagram.Site.ZoomFactor / 100f, Diagram.Site.ZoomFactor / 100f);
            else
                g.ScaleTransform(1.0f, 1.0f);
            foreach (DiagramEntity ab in Diagram.Entities)
            {
                ab.Draw(g, scrollOffset);
            }
            g.Dispose();
        }
    }
}
