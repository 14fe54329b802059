/*
 * These are xUnit tests that drive the OLAP admin forms and helpers from the Program example
 * against a test server, answering each dialog through WorkplaceSession.Answering. Each test gets
 * its own temporary folder for the files it writes, and the folder is deleted when the test ends.
 * The patch tests share ApplyPatch, which writes an XMLA batch, loads it into the dialog, applies
 * it and waits for the result message. The other tests write a small package with WritePackage, or
 * their own files, and check what the generator, file list, version history and rebuild log
 * produce from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Garvefen.FM.Client.OLAPAdmin;
using Garvefen.FM.Client.OLAPExamples;
using Garvefen.FM.Client.OLAPResources;
using Garvefen.FM.Client.OLAPStructures;
using Garvefen.FM.Client.TreeLogger;
using Garvefen.FM.ServerLibrary;
using Microsoft.AnalysisServices;
using Xunit;

namespace GarvefenFM.Tests
{
    /// <summary>The jobs of the OLAP admin libraries, as their example runs them.</summary>
    public class OLAPTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh random folder under
        /// the temp path.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        /// <summary>
        /// Answering adds to this list as dialogs are answered. Tests read it by index, so its
        /// order follows the order in which dialogs open.
        /// </summary>
        private readonly List<string> seen = new List<string>();

        public void Dispose()
        {
            // The delete is recursive because tests leave generated subfolders and files behind.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The script names database "Other", but the tests check database "FM", so the dialog
        /// applies the batch to its chosen database. String.Format fills {0} with the cube to
        /// delete, and the XML has no other braces that would need doubling.
        /// </summary>
        private const string Patch = @"<Batch xmlns=""http://schemas.microsoft.com/analysisservices/2003/engine"">
  <Create><ParentObject><DatabaseID>Other</DatabaseID></ParentObject>
    <ObjectDefinition><Dimension><ID>Годы</ID><Name>Годы</Name></Dimension></ObjectDefinition></Create>
  <Delete><Object><DatabaseID>Other</DatabaseID><CubeID>{0}</CubeID></Object></Delete>
</Batch>";

        /// <summary>Opens the patch dialog, picks the file with "...", applies it and waits for the closing message.</summary>
        private ApplayPatchForm ApplyPatch(Server server, string cubeToDelete, ApplayPatchForm form = null)
        {
            string file = Path.Combine(folder, cubeToDelete + ".xmla");
            File.WriteAllText(file, string.Format(Patch, cubeToDelete));
            // Passing an existing form runs a second patch on the same dialog, and the test
            // expects that dialog to keep working after a failed run.
            form = form ?? new ApplayPatchForm(server);
            form.Show();
            // The "..." button opens a file dialog, and ChooseFile answers it with the patch path.
            WorkplaceSession.Answering(() => Find<Button>(form, "button1").PerformClick(), seen, WorkplaceSession.ChooseFile(file));
            // The tree lists the patch's objects in script order: the created dimension first,
            // then the cube to delete.
            Assert.Equal(new[] { "Годы", cubeToDelete }, ((TreeView)Find<Control>(form, "treeViewPatchObj")).Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The count before applying lets the loop below notice when the result message has
            // been answered.
            int shown = seen.Count;
            WorkplaceSession.Answering(() =>
            {
                Find<Button>(form, "buttonApplayScript").PerformClick();
                Stopwatch watch = Stopwatch.StartNew();
                // The loop pumps messages with DoEvents until the result message is recorded or 30
                // seconds pass, so a run that shows no message ends the wait instead of hanging.
                while (seen.Count == shown && watch.Elapsed.TotalSeconds < 30)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }, seen, WorkplaceSession.Press("OK"));
            return form;
        }

        [Fact]
        public void PatchIsAppliedToTheChosenDatabaseAndItsLogSaved()
        {
            Server server = Program.CreateServer();
            ApplayPatchForm form = ApplyPatch(server, "Доходы");

            // A message box shows its caption only to a reader under Mono.
            Assert.StartsWith("Complited:", seen[1]);
            // The dimension is added to FM and the cube is removed from it, even though the batch
            // itself names "Other".
            Database database = server.Databases.FindByName("FM");
            Assert.NotNull(database.Dimensions.Find("Годы"));
            Assert.Null(database.Cubes.Find("Доходы"));
            TreeView log = (TreeView)Find<Control>(form, "ultraTreeExLog");
            Assert.Contains(log.Nodes.Cast<TreeNode>(), node => node.Text.Contains("Batch"));

            string logFile = Path.Combine(folder, "scriptLog.xml");
            WorkplaceSession.Answering(() => Find<Button>(form, "btSaveLog").PerformClick(), seen, WorkplaceSession.ChooseFile(logFile));
            Assert.Contains("Create Годы", File.ReadAllText(logFile));
            form.Close();
        }

        [Fact]
        public void PatchWithAMissingObjectEndsWithTheServersError()
        {
            Server server = Program.CreateServer();
            ApplayPatchForm form = ApplyPatch(server, "Расходы");

            Assert.StartsWith("Ошибка при применении:", seen[1]);
            // The Create runs before the failing Delete, and its dimension is still in FM after
            // the error.
            Assert.NotNull(server.Databases.FindByName("FM").Dimensions.Find("Годы"));
            form.Close();
        }

        [Fact]
        public void SecondPatchOnTheSameDialogAfterAFailedOneSucceedsWithItsOwnLog()
        {
            Server server = Program.CreateServer();
            // The inner call runs first and fails on the missing cube "Расходы". The outer call
            // then applies the "Доходы" patch on that same dialog.
            ApplayPatchForm form = ApplyPatch(server, "Доходы", ApplyPatch(server, "Расходы"));

            // Each ApplyPatch call adds two entries to the list, one for the file dialog and one
            // for the message, so the second run's message is at index 3.
            Assert.StartsWith("Complited:", seen[3]);
            TreeNode batch = ((TreeView)Find<Control>(form, "ultraTreeExLog")).Nodes.Cast<TreeNode>().Single();
            // A single batch node means the failed run's log was replaced rather than added to.
            // Its children read "object:action".
            Assert.Equal(new[] { "Годы:Create Годы", "Доходы:Delete Доходы" }, batch.Nodes.Cast<TreeNode>().Select(n => n.Text));
            form.Close();
        }

        [Fact]
        public void NewObjectsAreGeneratedFromThePackageOnceAllSettingsAreGiven()
        {
            WritePackage();
            // The helper is looked up by its full name through reflection and called as a static
            // method with one null argument.
            Type helper = typeof(ApplayPatchForm).Assembly.GetType("Garvefen.FM.Client.OLAPAdmin.GenerateNewHelper");
            WorkplaceSession.Answering(() => helper.GetMethod("Generate").Invoke(null, new object[] { null }), seen,
                dialog =>
                {
                    // The settings dialog's button is the Cyrillic "ОК", while the final message
                    // box uses the Latin "OK". The first press, with the settings still empty,
                    // leaves the dialog open for the fields below.
                    WorkplaceSession.Press("ОК")(dialog);
                    // The settings object is edited directly through the PropertyGrid's
                    // SelectedObject rather than by typing into the grid.
                    GeneratorSettings settings = (GeneratorSettings)((PropertyGrid)WorkplaceSession.AllControls(dialog).First(c => c is PropertyGrid)).SelectedObject;
                    settings.NewObjectsDir = folder;
                    settings.PackageDir = folder;
                    settings.PackageFileName = "package.xml";
                    settings.SemanticsFileName = "semantics.xml";
                    WorkplaceSession.Press("ОК")(dialog);
                },
                WorkplaceSession.Press("OK"));

            // An error message is expected even though the objects below are still written.
            Assert.StartsWith("Ошибка:", seen[1]);
            // Each run writes into a single new subfolder whose name starts with "OLAP2005 ".
            string run = Directory.GetDirectories(folder, "OLAP2005 *").Single();
            Assert.Equal("Территории.Районы.fmdimension", Path.GetFileName(Directory.GetFiles(Path.Combine(run, "Dimensions")).Single()));
            string cube = Directory.GetFiles(Path.Combine(run, "Cubes")).Single();
            Assert.Equal("Доходы.fmcube", Path.GetFileName(cube));
            Assert.Contains("column=\"SUMMA\"", File.ReadAllText(cube));
        }

        [Fact]
        public void CubeDimensionIsReadFromACubeFile()
        {
            WritePackage();
            List<DimensionInfoBase> dimensions;
            List<CubeInfoBase> cubes;
            // This reads the same package that WritePackage writes, so cubes[0] is "Доходы" with
            // one dimension, "Районы".
            new OLAPGenerator().ReadGlobalPackage(new GeneratorSettings { PackageDir = folder, PackageFileName = "package.xml", SemanticsFileName = "semantics.xml" }, out dimensions, out cubes);
            string file = Path.Combine(folder, "cube.fmcube");
            using (XmlWriter writer = XmlWriter.Create(file))
                cubes[0].ToXML(writer);

            CubeDimensionInfo2005 dimension = Program.ReadCubeDimensions(file).Single();

            // The name is the semantic's caption from semantics.xml followed by the package
            // dimension name: "Территории" + "." + "Районы".
            Assert.Equal("Территории.Районы", dimension.Name);
            Assert.Equal("Территории.Районы", dimension.DimensionID);
            Assert.Equal("Key", dimension.Attributes.Single().AttributeID);
            Assert.Equal("Районы", dimension.Hierarchies.Single().HierarchyID);
        }

        [Fact]
        public void ListShowsVssStatesAndFilters()
        {
            string vss = Directory.CreateDirectory(Path.Combine(folder, "vss")).FullName;
            string files = Directory.CreateDirectory(Path.Combine(folder, "files")).FullName;
            foreach (string name in new[] { "Доходы.fmcube", "Районы.fmdimension", "Годы.fmdimension" })
                File.WriteAllText(Path.Combine(files, name), "");
            // The vss folder stands in for the source-control store. A file present there counts
            // as not new, and a file absent from it, "Годы", counts as new.
            File.WriteAllText(Path.Combine(vss, "Доходы.fmcube"), "");
            // The text of the ".checkout" file is what the list reports as the check-out user.
            File.WriteAllText(Path.Combine(vss, "Доходы.fmcube.checkout"), "petrov");
            File.WriteAllText(Path.Combine(vss, "Районы.fmdimension"), "");

            ctrlFiltratedList list = Program.CreateList(files, Path.Combine(vss, "srcsafe.ini"));

            Dictionary<string, VSSInfo> states = list.Items.Cast<OLAPObjectHeader>().ToDictionary(h => h.Name, h => h.VSSInfo);
            Assert.Equal(VSSFileStatus.FileCheckedIn, states["Доходы.fmcube"].VSSState);
            Assert.Equal("petrov", states["Доходы.fmcube"].VSSCheckUser);
            Assert.False(states["Районы.fmdimension"].NewFile);
            Assert.Equal(VSSFileStatus.FileNotCheckedOut, states["Районы.fmdimension"].VSSState);
            Assert.True(states["Годы.fmdimension"].NewFile);
            // Only "Районы.fmdimension" matches "Р", because neither of the other two names
            // contains that letter.
            list.textBoxFilter.Text = "Р";
            Assert.Equal(new[] { "Районы.fmdimension" }, Find<ListBox>(list, "listBoxItems").Items.Cast<object>().Select(i => i.ToString()));
            // The leading "*" acts as a wildcard, so both .fmdimension files match.
            list.textBoxFilter.Text = "*dimension";
            Assert.Equal(2, Find<ListBox>(list, "listBoxItems").Items.Count);
        }

        [Fact]
        public void VersionHistoryGrowsNewestFirst()
        {
            string file = Path.Combine(folder, "versions.xml");
            Program.AddVersion(file, "ivanov");
            Versions versions = Program.AddVersion(file, "petrov");

            // VersionsList.Values lists the newest version first.
            Assert.Equal(new[] { "1.2.0.0 petrov", "1.1.0.0 ivanov" }, versions.VersionsList.Values.Select(v => v.Version + " " + v.Author));
        }

        [Fact]
        public void VersionHistorySavedUnderOneCultureIsReadUnderAnother()
        {
            string file = Path.Combine(folder, "versions.xml");
            DateTime saved = new DateTime(2025, 3, 5, 14, 30, 0);
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // The history is written under ru-RU, where dates and numbers are formatted
                // differently from en-US.
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ru-RU");
                Versions old = new Versions();
                old.AddVersion(1, 1, 0, 0, "ivanov", "Пример", saved);
                using (XmlWriter writer = XmlWriter.Create(file))
                    old.WriteToXML(writer);

                // Reading and appending under en-US must still parse the date and version written
                // under ru-RU.
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                Versions versions = Program.AddVersion(file, "petrov");

                Assert.Equal(new[] { "1.2.0.0 petrov", "1.1.0.0 ivanov" }, versions.VersionsList.Values.Select(v => v.Version + " " + v.Author));
                // Index 1 holds the older entry, whose time must come back unchanged.
                Assert.Equal(saved, versions.VersionsList.Values[1].DateTime);
            }
            finally
            {
                // The original culture is restored even if an assertion fails, so later tests on
                // this thread run under it.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RebuildLogsTheWarehouseConnectionFailure()
        {
            Server server = Program.CreateServer();
            Log log = new Log();

            // The OLE DB connection string names catalog DV, which appears in the first step's
            // text.
            Program.Rebuild(server, "Provider=SQLOLEDB;Data Source=localhost;Initial Catalog=DV", log);

            TreeNode root = log.Tree.Nodes[0];
            // The part before "(" is compared, since the root text adds more after its caption.
            Assert.Equal("Восстановление многомерной базы", root.Text.Split('(')[0].Trim());
            TreeNode[] steps = root.Nodes.Cast<TreeNode>().ToArray();
            // Mono has no OLE DB: the connection fails, the step and the run's error are red.
            Assert.StartsWith("Подключение к хранилищу данных 'DV'", steps[0].Text);
            Assert.Equal(System.Drawing.Color.Red, steps[0].ForeColor);
            Assert.Equal(System.Drawing.Color.Red, steps[steps.Length - 1].ForeColor);
            // The failed connection stops the rebuild before any command is sent to the server.
            Assert.Empty(server.Commands);
        }

        private void WritePackage()
        {
            // The semantic code "Territory" links to the package dimension through its semantic
            // attribute, and its caption becomes the first part of the generated dimension name.
            File.WriteAllText(Path.Combine(folder, "semantics.xml"), "<semantics><semantic code='Territory' caption='Территории'/></semantics>");
            File.WriteAllText(Path.Combine(folder, "package.xml"), @"<package>
  <dimension name='Районы' semantic='Territory' table='D_REGIONS' key='ID' caption='NAME'/>
  <cube name='Доходы' table='F_INCOMES'><dimension ref='Районы' column='REFREGIONS'/><measure name='Сумма' column='SUMMA'/></cube>
</package>");
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers nested controls and takes the first match. If nothing matches,
            // indexing the empty array throws.
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
