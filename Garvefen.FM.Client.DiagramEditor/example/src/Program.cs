/*
 * Runs a scripted session of the diagram editor on a scheme opened from a database file. Main
 * builds the designer window, and Run clicks toolbar and diagram-menu items by key through
 * designer.Run, so each step goes through the same commands a user would trigger. The order of
 * steps matters: a document is opened before the diagram is used, the click point and selection
 * are set before the commands that read them, and the diagram is saved before it is reopened by
 * key. Element counts are printed to show the effect of undo, redo and reopening.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.DiagramEditor.Commands;
using Garvefen.FM.Server;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.DiagramEditor.Example
{
    /// <summary>
    /// Пример редактора диаграмм: на схеме сервера-заменителя создает документ, кладет на
    /// диаграмму сущности схемы, создает классификаторы, ассоциацию и комментарий, отменяет и
    /// возвращает комментарий, сохраняет диаграмму в документ, открывает ее заново и сохраняет
    /// метафайлом. Аргументы: [файл базы] [--close - закрыться после примера].
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // The database path is the first argument that does not start with "--". With args
            // {"--close"} no argument qualifies, so the default file name is used.
            string databasePath = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "DiagramEditorExample.db3";
            SchemeDesigner designer = new SchemeDesigner(new Scheme(databasePath));
            designer.Show();
            Run(designer, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DiagramEditorExample"));
            // Without --close, the message loop keeps the window open after the script. With it,
            // Main returns once the steps finish.
            if (!args.Contains("--close"))
                Application.Run(designer);
        }

        /// <summary>Шаги примера; метафайл пишется в baseDirectory\diagrams.</summary>
        public static void Run(SchemeDesigner designer, string baseDirectory)
        {
            IScheme scheme = designer.Scheme;
            DiargamEditor editor = designer.Editor;
            IDocument document = scheme.RootPackage.CreateDocument("Пример диаграммы", "Диаграмма примера редактора");
            designer.Open(document);

            // Сущности схемы и их ассоциация - как при перетаскивании из дерева объектов.
            CommandNewDiagramEntity add = new CommandNewDiagramEntity(editor.Diagram);
            add.AddEntity(scheme.RootPackage.FindEntityByName("d_Regions_Plan"), new Point(20, 20));
            UMLEntityBase plan = add.AddEntity(scheme.RootPackage.FindEntityByName("f_D_Plan"), new Point(20, 240));
            ((CommandDragDrop)editor.CmdDragDrop).AssociationRestore((ICommonDBObject)plan.CommonObject, plan);

            // Новые классификаторы из меню диаграммы и ассоциация сопоставления между ними.
            editor.LastClickPoint = new Point(380, 20);
            designer.Run("/ContextMenu/Создать/Классификатор данных");
            // The menu command appends the new classifier, so the last entity is the one just
            // placed at LastClickPoint.
            DiagramEntity data = editor.Diagram.Entities.Last();
            editor.LastClickPoint = new Point(380, 240);
            designer.Run("/ContextMenu/Создать/Сопоставимый классификатор");
            DiagramEntity bridge = editor.Diagram.Entities.Last();
            // The association command only sets PendingAssociation when a UMLEntityBase is
            // selected, and Connect takes the selected shape as the source, so data is the source
            // and bridge the target.
            editor.Select(data);
            designer.Run("/ContextMenu/Создать/Ассоциация сопоставления");
            editor.PendingAssociation.Connect(bridge);

            // Комментарий в точке щелчка; отмена и возврат.
            editor.LastClickPoint = new Point(700, 60);
            designer.Run("/ContextMenu/Добавить комментарий");
            designer.Run("/ToolBar/Отменить");
            Console.WriteLine("После отмены комментариев: {0}", Count<UMLLabel>(editor));
            designer.Run("/ToolBar/Вернуть");
            Console.WriteLine("После возврата комментариев: {0}", Count<UMLLabel>(editor));

            designer.Run("/ToolBar/Сохранить");
            // Reopening from the scheme by key shows what the save stored, not the diagram still
            // in memory.
            designer.Open((IDocument)scheme.GetObjectByKey(document.Key));
            Console.WriteLine("Диаграмма \"{0}\" открыта заново: сущностей {1}, ассоциаций {2}, надписей {3}",
                document.Name, Count<UMLEntityBase>(editor), Count<UMLAssociation>(editor), Count<UMLLabel>(editor));

            CommandSaveMetafile saveMetafile = (CommandSaveMetafile)editor.Diagram.DiagramСommands["/ToolBar/Сохранить как метафайл"];
            saveMetafile.BaseDirectory = baseDirectory;
            // The folder is created before the command runs, since the metafile is written into
            // baseDirectory\diagrams.
            Directory.CreateDirectory(Path.Combine(baseDirectory, "diagrams"));
            designer.Run("/ToolBar/Сохранить как метафайл");
            foreach (string file in Directory.GetFiles(Path.Combine(baseDirectory, "diagrams")))
                Console.WriteLine("Метафайл: {0} ({1} байт)", file, new FileInfo(file).Length);
        }

        private static int Count<T>(DiargamEditor editor)
        {
            // Entities also holds associations and labels, so OfType keeps only the requested
            // kind.
            return editor.Diagram.Entities.OfType<T>().Count();
        }
    }
}
