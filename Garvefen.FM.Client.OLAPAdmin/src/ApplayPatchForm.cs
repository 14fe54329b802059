/*
 * Lets the user pick a multidimensional database on an Analysis Services server and an .xmla patch
 * file, shows the patch's objects in a tree with a property grid, and applies the patch while
 * logging server trace events. Choosing a file loads it into scriptDoc, rewrites every DatabaseID
 * in it to the chosen database, builds the PatchManager and fills the object tree. Pressing Apply
 * resets the log, starts the session trace and hands scriptDoc's XML to a BackgroundWorker. The
 * worker first adds or refreshes Data Source View tables over OLE DB, then adds relations, then
 * executes the script, while trace events are marshalled onto the UI thread to build a nested log
 * tree. On completion the trace is stopped and the shared errorMessage decides whether success or
 * failure is reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinTree;
using Garvefen.FM.Client.OLAPAdmin.Exceptions;
using Garvefen.FM.Client.OLAPAdmin.Properties;
using Garvefen.FM.Client.OLAPStructures;
using Microsoft.AnalysisServices;
using Garvefen.FM.Client.Common.Forms;



namespace Garvefen.FM.Client.OLAPAdmin
{
    public class ApplayPatchForm : Form
    {
        /// <summary>
        /// Tells AddNode where a log line goes: NodeBegin opens a nested node that becomes the
        /// parent of later lines, NodeEnd closes the most recently opened node, and NodeInsert adds
        /// a leaf under the current parent.
        /// </summary>
        private enum AddNodeType
        {
            NodeBegin,
            NodeEnd,
            NodeInsert
        }
        /// <summary>
        /// Chosen by GetTableType from the "OLAP_" prefix; SetTableProperties writes a different
        /// set of extended properties for each value.
        /// </summary>
        private enum TableType
        {
            table,
            view
        }
       
        /// <summary>
        /// Stack of log nodes opened by NodeBegin and not yet closed; NodeEnd takes the last
        /// element, so Begin/End pairs must nest. Cleared on every Apply.
        /// </summary>
        private readonly ArrayList array = new ArrayList();
        /// <summary>
        /// Set only by the constructor that takes a server; the parameterless constructor leaves it
        /// null and skips InitControls.
        /// </summary>
        private Server server;
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Log node under which new log nodes are added; null means they go to the tree root.
        /// </summary>
        private UltraTreeNode prevNode;
        /// <summary>
        /// Path of the file last taken from the dialog; InitializePatchManager does nothing while
        /// it is empty.
        /// </summary>
        private string filescriptpath = string.Empty;
        /// <summary>
        /// The loaded patch. Its InnerXml is the script sent to the server, and changing the
        /// database rewrites it in place.
        /// </summary>
        private readonly XmlDocument scriptDoc = new XmlDocument();
        private PatchManager patchManager;
        /// <summary>
        /// Name selected in the combo; written into the patch's DatabaseID elements and used to
        /// find the DSV to update.
        /// </summary>
        private string databaseName;
        /// <summary>
        /// Written from the trace thread and from the worker, read in RunWorkerCompleted; the last
        /// error written wins and an empty value means success.
        /// </summary>
        private string errorMessage = string.Empty;

        private IContainer components;
        private Button button1;
        private TextBox filepath;
        private Button buttonApplayScript;
        private Infragistics.Win.Misc.UltraLabel labelObj;
        private SplitContainer splitContainer1;
        private PropertyGrid propertyGrid;
        private Panel panel1;
        private Infragistics.Win.Misc.UltraLabel labelServerEvent;
        private ProgressBar progressBar1;
        private Garvefen.FM.Client.Components.UltraTreeEx treeViewPatchObj;
        private Panel panel2;
        private Button btCancel;
        private ComboBox databasesBox;
        private Label label1;
        private Label label2;
        private Button btSaveLog;
        private Garvefen.FM.Client.Components.UltraTreeEx ultraTreeExLog;

        public ApplayPatchForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first so the controls exist before InitControls
        /// fills the combo.
        /// </summary>
        public ApplayPatchForm(Server server)
            : this()
        {
            this.server = server;
            InitControls();
            InitializeBackgroundWorker();
        }

        private void InitControls()
        {
            // The handler is attached before the combo is filled; databaseName is also assigned
            // directly below so it is set after this method whatever events fire.
            databasesBox.SelectedValueChanged += databasesBox_SelectedValueChanged;

            // Guarantees Items[0] exists for the preselection below.
            if (server.Databases.Count == 0) throw new Exception("Для выбранного сервена нет ни одной многомерной базы!");

            foreach (Database database in server.Databases)
            {
                databasesBox.Items.Add(database.Name);
            }

            databasesBox.Text = databasesBox.Items[0].ToString();
            databaseName = databasesBox.Text;
        }

        /// <summary>
        /// Removing the handlers before adding them keeps exactly one subscription per handler when
        /// Apply is pressed more than once; removing a handler that is not attached does nothing.
        /// </summary>
        private void SubscribeToSessionTrace()
        {
            server.SessionTrace.OnEvent -= SessionTrace_OnEvent;
            server.SessionTrace.Stopped -= SessionTrace_Stopped;
            server.SessionTrace.OnEvent += SessionTrace_OnEvent;
            server.SessionTrace.Stopped += SessionTrace_Stopped;
            server.SessionTrace.Start();
        }

        private void InitializeBackgroundWorker()
        {
            backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
        }

        /// <summary>
        /// Raised on the UI thread because the worker was created there. Success is judged only by
        /// errorMessage, not by e.Result.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (server != null)
            {
                UnsubscribeSessionTrace();
                // Fills the bar whatever number of increments the trace produced.
                progressBar1.Value = 100;
            }
            
            // Apply stays disabled until CheckAllowApplay runs again, which happens when the file
            // path text or the database selection changes.
            buttonApplayScript.Enabled = false;
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageBox.Show(string.Format("Патч применен с ошибкой: {0}", errorMessage), "Ошибка при применении", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show("Патч применен успешно!", "Complited", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
           
        }

        private void UnsubscribeSessionTrace()
        {
            // Only stops the trace; the handlers stay attached and SubscribeToSessionTrace
            // detaches them before attaching again.
            server.SessionTrace.Stop();
        }

        private static void SessionTrace_Stopped(ITrace sender, TraceStoppedEventArgs e)
        {
            // Only a stop caused by an exception is written, and only to the debug output.
            if (e.StopCause == TraceStopCause.StoppedByException) Debug.WriteLine(e.Exception);
        }

        /// <summary>
        /// реагирует на выполнение каждой команды сервера.
        /// </summary>
        private void SessionTrace_OnEvent(object sender, TraceEventArgs e)
        {
            try
            {
                // Every event other than Notification adds 10 to the progress bar;
                // ProgressBar.Increment stops at Maximum (default 100), so after ten such events
                // the bar stays full.
                if (e.EventClass != TraceEventClass.Notification) IncrementReport();
               
                // Displayed text is capped at 1000 characters, so a 2500-character command shows
                // only its first 1000; null stays null. errorMessage below keeps the full text.
                var textData = e.TextData != null && e.TextData.Length > 1000 ? e.TextData.Substring(0, 1000) : e.TextData;

                // Command and MDX script begin/end events open and close nested nodes, the current
                // MDX statement and errors become leaves, and any other event class only counts
                // toward progress.
                switch (e.EventClass)
                {
                    case TraceEventClass.CommandBegin:
                        {
                            AddNode(string.Format("{0}:{1}", e.ObjectName, textData), AddNodeType.NodeBegin, Color.Black);
                            break;
                        }
                    case TraceEventClass.CommandEnd:
                        {
                            AddNode(string.Format("{0}:{1}", e.ObjectName, textData), AddNodeType.NodeEnd, Color.Black);
                            break;
                        }
                    case TraceEventClass.ExecuteMdxScriptBegin:
                        {
                            AddNode(textData, AddNodeType.NodeBegin, Color.DarkViolet);
                            break;
                        }
                    case TraceEventClass.ExecuteMdxScriptEnd:
                        {
                            AddNode(textData, AddNodeType.NodeEnd, Color.DarkViolet);
                            break;
                        }
                    case TraceEventClass.ExecuteMdxScriptCurrent:
                        {
                            AddNode(textData, AddNodeType.NodeInsert, Color.DarkViolet);
                            break;
                        }
                    case TraceEventClass.ProgressReportError:
                        {
                            AddNode(textData, AddNodeType.NodeInsert, Color.Red);
                            // A later error overwrites an earlier one, so only the last error
                            // reaches the final message box.
                            errorMessage = e.TextData;
                            break;
                        }
                    case TraceEventClass.Error:
                        {
                            AddNode(textData, AddNodeType.NodeInsert, Color.Red);
                            errorMessage = e.TextData;
                            break;
                        }
                }
            }
            catch
            {
                //Проигнорируем
            }
        }

        /// <summary>
        /// Called from the trace thread and from the worker. Off the UI thread it re-invokes itself
        /// through Control.Invoke, which waits until the UI thread has run it. Example: Begin A,
        /// Begin B, Insert x, End B, End A builds A{B{x}} with each node's text replaced by its
        /// end-event text, and leaves prevNode null again. An End with no open node throws on the
        /// empty array, and the trace handler's catch swallows that.
        /// </summary>
        private void AddNode(string s, AddNodeType begin, Color color)
        {
            if (ultraTreeExLog.InvokeRequired)
            {
                var method = new AddNodeDelegate(AddNode);
                ultraTreeExLog.Invoke(method, new object[] { s, begin, color });
            }
            else
            {
                switch (begin)
                {
                    case AddNodeType.NodeBegin:
                        {
                            var node = new UltraTreeNode(s);
                            node.Override.NodeAppearance.ForeColor = color;
                            if (prevNode != null)
                            {
                                prevNode.Nodes.Add(node);
                                // Expands the parent so the newest entry is visible.
                                prevNode.ExpandAll(); 
                            }
                            else
                                ultraTreeExLog.Nodes.Add(node);

                            prevNode = node;
                            array.Add(node);
                            break;
                        }
                    case AddNodeType.NodeEnd:
                        {
                            // The most recently opened node, matching the nesting of Begin/End
                            // pairs.
                            var node = (UltraTreeNode)array[array.Count - 1];
                            // The end event's text replaces the begin text.
                            node.Text = s;
                            // A root-level node has no parent, so after closing it new nodes go
                            // back to the root.
                            prevNode = node.Parent;
                            node.Override.NodeAppearance.ForeColor = color;

                            array.Remove(node);
                            break;
                        }
                    case AddNodeType.NodeInsert:
                        {
                            var node = new UltraTreeNode(s);
                            node.Override.NodeAppearance.ForeColor = color;
                            if (prevNode != null)
                            {
                                prevNode.Nodes.Add(node);
                                prevNode.ExpandAll();
                            }
                            else
                                ultraTreeExLog.Nodes.Add(node);

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Signature matches AddNode so Invoke can pass the three arguments through.
        /// </summary>
        private delegate void AddNodeDelegate(string text,AddNodeType nodetype, Color color);

        /// <summary>
        /// Uses the same self-invoking pattern as AddNode so the progress bar is only touched on
        /// the UI thread.
        /// </summary>
        private void IncrementReport()
        {
            if (progressBar1.InvokeRequired)
            {
                IncrementReportDelegate method = IncrementReport;
                progressBar1.Invoke(method);

            }
            else
            {
                progressBar1.Increment(10);
            } 
        }

        /// <summary>
        /// Runs on a thread-pool thread. The order is DSV tables, then relations, which need both
        /// tables and columns present, then the script. The first exception skips the remaining
        /// steps and is logged as a red leaf; Operation is stopped and released in finally on both
        /// paths.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var oper = new Operation();
            try
            {
                oper.StartOperation();
                // The argument is scriptDoc.InnerXml passed by the Apply handler.
                var script = e.Argument.ToString();
                oper.Text = "Обновление Data Source View";
                UpdateDataSourceView();
                UpdateRelations();
                oper.Text = "Применение патча";
                server.Execute(script);
                // Keeps the worker busy for five more seconds, so trace events that arrive in that
                // time are still logged before RunWorkerCompleted stops the trace.
                Thread.Sleep(5000);
                // RunWorkerCompleted does not read e.Result; it relies on errorMessage.
                e.Result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                AddNode(ex.Message, AddNodeType.NodeInsert, Color.Red);
                e.Result = false;
            }
            finally
            {
                oper.StopOperation();
                oper.ReleaseThread();
            }
        }

        private delegate void IncrementReportDelegate();

        #region методы обновления DSV и реляций

        /// <summary>
        /// обновляет схему dsv таблицами и реляциями
        /// </summary>
        private void UpdateDataSourceView()
        {
            // Only the database's first DSV is updated, and nothing is done if it has none. One
            // OLE DB connection serves every table. OLE DB errors and InvalidOperationException
            // (for example a rejected table name from GetSelectText) become
            // UpdateDataSourceViewException; other exceptions propagate unchanged.
            try
            {
                if (server.Databases.FindByName(databaseName).DataSourceViews.Count == 0) return ;
                
                var dsv = server.Databases.FindByName(databaseName).DataSourceViews[0];

                // May be replaced by a connection string read from a .udl file next to the
                // program.
                var conStr = GetConectionString(server.Name, databaseName, dsv.DataSource.ConnectionString);

                using (var connection = new System.Data.OleDb.OleDbConnection(conStr))
                {
                    connection.Open();

                    foreach (BaseAMOObject analysisObject in patchManager.Dictionary.Values)
                    {
                        // Only cubes and dimensions carry tables to load; objects the patch
                        // deletes are skipped as well.
                        if (!(analysisObject is AMOCube) && !(analysisObject is AMODimension)) continue;

                        if (analysisObject.Method == "Delete") continue;
                        
                        if (string.IsNullOrEmpty(analysisObject.DsvName))
                        {
                            AddNode(string.Format("{0}: Для объекта {1} не указано DSVName", analysisObject.GetType(), analysisObject.Name), AddNodeType.NodeInsert, Color.Black);
                            continue;
                        }
                          
                        // Example: DsvName "OLAP_SALES__D_REGION" splits on "__" into "OLAP_SALES"
                        // and "D_REGION"; both contain one or two word characters followed by an
                        // underscore, so tabList becomes the whole name plus both parts, and each
                        // of the three is refreshed or added.
                        var tabNameList = analysisObject.DsvName.Split(',');
                        
                        var tabList = new List<string>();
                        tabList.AddRange(tabNameList);

                        foreach (var table in tabNameList)
                        {
                            var subTabArr = Regex.Split(table, "__");

                            foreach (var part in subTabArr.Where(part => Regex.IsMatch(part.Trim(), @"\w{1,2}_{1}")).Where(part => !tabList.Contains(part.Trim()))) tabList.Add(part.Trim());
                           
                        }

                        foreach (var strTable in tabList)
                        {
                            string str = strTable.Trim();
                           
                            // Tables already in the DSV only get missing columns; absent ones are
                            // created.
                            if (dsv.Schema.Tables.Contains(str))
                            {
                                UpdateTables(dsv, connection, str);
                            }
                            else
                            {
                                AddTables(str, dsv, connection, analysisObject);
                            }
                        
                        }
                    }
                }
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                throw new UpdateDataSourceViewException(ex.Message);
            }
            catch (InvalidOperationException ex)
            {
                throw new UpdateDataSourceViewException(ex.Message);
            }
        }

        /// <summary>
        /// Appends a Password entry to the DSV data source's connection string. If the folder
        /// &lt;program folder&gt;\&lt;server name&gt;\&lt;database name&gt; exists and holds .udl
        /// files, the first file returned is read instead and that line is used without the
        /// appended entry; e.g. server "srv1" and database "FM" look in ...\srv1\FM.
        /// </summary>
        private static string GetConectionString(string serverName, string databaseName, string connectionString)
        {
            connectionString = string.Format("{0};Password=<password>", connectionString);

            var path = Path.Combine(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), serverName), databaseName);
            
            if (!Directory.Exists(path)) return connectionString;

            string[] files = Directory.GetFiles(path, "*.udl");
            
            if (files.Count() > 0) return ReadConnectionStringFromFile(files[0]);
            
            return connectionString;
        }

        /// <summary>
        /// Skips the two standard .udl header lines and returns the first line containing
        /// "Provider"; a file without one throws. Every exception is rethrown with the same message
        /// wrapping the original.
        /// </summary>
        private static string ReadConnectionStringFromFile(string file)
        {
            try
            {
                using (var sr = new StreamReader(file))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line == "[oledb]" || line == "; Everything after this line is an OLE DB initstring") continue;
                        
                        if (!line.Contains("Provider")) continue;
                        
                        return line;
                    }

                    throw new Exception("Неверная строка подключения.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Case-sensitive prefix test. AddTables and RenameRelations pass the object's whole
        /// DsvName, so a comma list such as "OLAP_X,D_Y" makes every table of that object a view.
        /// </summary>
        private static TableType GetTableType(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))  throw new Exception("Не указано имя в DSV.");

            if (tableName.StartsWith("OLAP_")) return TableType.view;
            
            return TableType.table;
        }

        /// <summary>
        /// Only letters, digits, underscore, $ and # are accepted before the name is put into SQL;
        /// dots, spaces or quotes throw InvalidOperationException. "WHERE 1 = 0" returns no rows,
        /// so only the column schema is read; e.g. "D_REGION" gives "SELECT * FROM DV.D_REGION
        /// WHERE 1 = 0".
        /// </summary>
        private static string GetSelectText(string tableName)
        {
            if (!Regex.IsMatch(tableName, @"^[\w$#]+$"))
                throw new InvalidOperationException(string.Format("Недопустимое имя таблицы: {0}", tableName));

            return string.Format("SELECT * FROM DV.{0} WHERE 1 = 0", tableName);
        }

        /// <summary>
        /// Добавляет таблицы или представления в DSV 
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="dsv">DataSourceView</param>
        /// <param name="connection">соединение с реляционным источником</param>
        private static void AddTables(string tableName, DataSourceView dsv, System.Data.OleDb.OleDbConnection connection, BaseAMOObject tabaseAmoObject)
        {
            // The type comes from the owning object's DsvName, not from tableName.
            TableType tableType = GetTableType(tabaseAmoObject.DsvName);
         
            var strSelectText = string.Empty;

            // A name without the "OLAP_" prefix is loaded directly from DV.<name>.
            if (!tableName.StartsWith("OLAP_"))
            {
                strSelectText = GetSelectText(tableName);
                AddTable(tabaseAmoObject, tableName, strSelectText, connection, dsv, tableType);
                return;
            }

            // An "OLAP_" name is built from its "__" parts. For "OLAP_SALES__D_REGION": part
            // "OLAP_SALES" matches, so a table named with the whole name is created from
            // DV.OLAP_SALES and then refreshed from both parts; part "D_REGION" then finds the
            // table present and refreshes it again.
            var subTabArr = Regex.Split(tableName, "__");

            foreach (var part in subTabArr)
            {
                if (!dsv.Schema.Tables.Contains(tableName))
                {
                    if (Regex.IsMatch(part.Trim(), @"\w{1,2}_{1}"))
                    {
                        strSelectText = GetSelectText(part.Trim());
                        AddTable(tabaseAmoObject, tableName, strSelectText, connection, dsv, tableType);

                        UpdateTables(dsv, connection, tableName);
                    }
                }
                else
                {
                    UpdateTables(dsv, connection, tableName);
                }

                
            }
        }


        /// <summary>
        /// FillSchema adds a table named tableName to the DSV's DataSet with the query's columns
        /// and returns it first in the array. After properties are set and column names upper-cased
        /// (e.g. "RegionId" to "REGIONID"), dsv.Update sends the changed DSV to the server.
        /// </summary>
        private static void AddTable(BaseAMOObject tabaseAmoObject, string tableName, string strSelectText, System.Data.OleDb.OleDbConnection connection, DataSourceView dsv, TableType tableType)
        {
            using (var adp = new System.Data.OleDb.OleDbDataAdapter(strSelectText, connection))
            {
                var dtArray = adp.FillSchema(dsv.Schema, System.Data.SchemaType.Mapped, tableName);
                using (var table = dtArray[0])
                {
                    SetTableProperties(tableName, tableType, table, tabaseAmoObject.QueryDefinition);

                    for (var i = 0; i < table.Columns.Count; i++)
                        table.Columns[i].ColumnName = table.Columns[i].ColumnName.ToUpperInvariant();
                }
            }
            dsv.Update();
        }

        /// <summary>
        /// Tables get the DV schema and their own name as database and friendly name; views get a
        /// view name and the owning object's QueryDefinition.
        /// </summary>
        private static void SetTableProperties(string tableName, TableType tableType, System.Data.DataTable dataTable, string queryDefinition)
        {
            switch (tableType)
            {
                case TableType.table:
                    dataTable.ExtendedProperties.Add("TableType", "Table");
                    dataTable.ExtendedProperties.Add("DbSchemaName", "DV");
                    dataTable.ExtendedProperties.Add("DbTableName", tableName);
                    dataTable.ExtendedProperties.Add("FriendlyName", tableName);
                    break;

                case TableType.view:
                    dataTable.ExtendedProperties.Add("TableType", "View");
                    dataTable.ExtendedProperties.Add("ViewName", tableName);
                    dataTable.ExtendedProperties.Add("QueryDefinition", queryDefinition);
                    break;
            }
        }

        /// <summary>
        /// Counterpart of AddTables for a table already in the DSV. For an "OLAP_" name each
        /// matching "__" part is queried and its columns are merged into the same DSV table.
        /// </summary>
        private static void UpdateTables(DataSourceView dsv, System.Data.OleDb.OleDbConnection connection, string tableName)
        {
            string strSelectText;
            if (!tableName.StartsWith("OLAP_"))
            {
                strSelectText = GetSelectText(tableName);
                UpdateTable(tableName, strSelectText, connection, dsv);
            }
            else
            {
                string[] subTabArr = Regex.Split(tableName, "__");
                foreach (string part in subTabArr)
                {
                    if (Regex.IsMatch(part.Trim(), @"\w{1,2}_{1}"))
                    {
                        strSelectText = GetSelectText(part.Trim());
                        UpdateTable(tableName, strSelectText, connection, dsv);
                    }
                }
            }
        }

        /// <summary>
        /// FillSchema on an existing DataTable adds columns it lacks and keeps those it has; names
        /// are then upper-cased and the DSV is sent back to the server with dsv.Update.
        /// </summary>
        private static void UpdateTable(string tableName, string strSelectText, System.Data.OleDb.OleDbConnection connection, DataSourceView dsv)
        {
            using (System.Data.OleDb.OleDbDataAdapter adp = new System.Data.OleDb.OleDbDataAdapter(strSelectText, connection))
            {
                System.Data.DataTable vtable = adp.FillSchema(dsv.Schema.Tables[tableName], System.Data.SchemaType.Mapped);

                for (int i = 0; i < vtable.Columns.Count; i++)
                    vtable.Columns[i].ColumnName = vtable.Columns[i].ColumnName.ToUpperInvariant();
            }
            dsv.Update();
        }

        /// <summary>
        /// Обновляет и добавляет реляции в DSV
        /// </summary>
        private void UpdateRelations()
        {
            // Collects relations from the JoinClause of every patch object, renames their tables,
            // sorts them with RelationComparer and adds them to the first DSV, with one dsv.Update
            // at the end. Any exception is rethrown as UpdateDataSourceViewException carrying only
            // the message.
            try
            {
                List<RelationInfo> relationsInfo = new List<RelationInfo>();

                if (server.Databases.FindByName(databaseName).DataSourceViews.Count == 0) return;
                
                var dsv = server.Databases.FindByName(databaseName).DataSourceViews[0];

                var conStr = GetConectionString(server.Name, databaseName, dsv.DataSource.ConnectionString);

                using (var connection = new System.Data.OleDb.OleDbConnection(conStr))
                {
                    connection.Open();

                    foreach (BaseAMOObject analysisObject in patchManager.Dictionary.Values)
                    {
                        if (!String.IsNullOrEmpty(analysisObject.JoinClause) && !String.IsNullOrEmpty(analysisObject.JoinClause))
                        {
                            OLAPUtils2000.ReadRelation(analysisObject.JoinClause, relationsInfo);
                        }
                    }
                }

                // Runs before sorting and adding, so AddRelation sees table names after
                // OLAPUtils2000.ReplaceRelationsTableName has processed them.
                RenameRelations(relationsInfo);

                if (relationsInfo.Count > 0)
                {
                    RelationComparer comparer = new RelationComparer();

                    relationsInfo.Sort(comparer);

                    for (int i = 0; i < relationsInfo.Count; i++)
                    {
                        AddRelation(relationsInfo[i], dsv);
                    }

                    dsv.Update();
                }
            }
            catch (Exception ex)
            {
                throw new UpdateDataSourceViewException(ex.Message);
            }
        }

        /// <summary>
        /// Only objects whose DsvName starts with "OLAP_" take part; each gets a TableInfo carrying
        /// the table-to-alias map of its query, which is passed with the whole relation list to
        /// OLAPUtils2000.ReplaceRelationsTableName.
        /// </summary>
        private void RenameRelations(List<RelationInfo> relationsInfo)
        {
          

            foreach (BaseAMOObject analysisObject in patchManager.Dictionary.Values)
            {
                if (string.IsNullOrEmpty(analysisObject.DsvName) || GetTableType(analysisObject.DsvName) != TableType.view) continue;
                
                TableInfo dsObj = new TableInfo(analysisObject.DsvName, analysisObject.QueryDefinition);
                dsObj.TableNameDictionary = SetTableNameDictionary(analysisObject.QueryDefinition);
                
                OLAPUtils2000.ReplaceRelationsTableName(relationsInfo, dsObj);
            }
        }



        /// <summary>
        /// Reads the text between the first whole word "from" and the first whole word "where" after
        /// it, matched without regard to case. Each comma-separated item "TABLE alias" maps the upper-cased table to the
        /// upper-cased alias. A single word maps to an empty alias, and items of three or more
        /// words are ignored. For example, "select * from dv.orders o, dv.clients where x" gives
        /// DV.ORDERS→O and DV.CLIENTS→"". A repeated table throws ArgumentException.
        /// </summary>
        private static Dictionary<string, string> SetTableNameDictionary(string _queryDefinition)
        {
            var tableNameDictionary = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(_queryDefinition)) return tableNameDictionary;

            var fromMatch = Regex.Match(_queryDefinition, @"\bfrom\b", RegexOptions.IgnoreCase);
            int end_from = fromMatch.Success ? fromMatch.Index : -1;

            if (end_from <= -1) return tableNameDictionary;

            // Searching from the position of "from" ignores any "where" that comes before it.
            var whereMatch = new Regex(@"\bwhere\b", RegexOptions.IgnoreCase).Match(_queryDefinition, end_from);
            int end_where = whereMatch.Success ? whereMatch.Index : -1;

            // Skips the four letters of "from" and the one character after it; for "select * from
            // dv.orders o where x" from is at 9, so reading starts at 14 with "dv.orders".
            end_from += 5;

            var s = (end_where > -1) ? _queryDefinition.Substring(end_from, end_where - end_from).Trim() : _queryDefinition.Substring(end_from).Trim();

            var ss = s.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var s1 in ss)
            {
                // Only spaces separate table from alias, so "dv.orders AS o" has three words and
                // is dropped.
                var s2 = s1.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                
                if (s2.Length == 1) tableNameDictionary.Add(s2[0].Trim().ToUpperInvariant(), string.Empty);
                
                else if (s2.Length == 2) tableNameDictionary.Add(s2[0].Trim().ToUpperInvariant(), s2[1].Trim().ToUpperInvariant());
            }

            return tableNameDictionary;
        }



        /// <summary>
        /// Добавляет реляцию на основе pkTable и fkTable
        /// </summary>
        private static void AddRelation(RelationInfo relInfo, DataSourceView dsv)
        {
            // Both tables must exist or the call throws. An existing relation name or a missing
            // column (the column indexer returns null) makes it return without adding. A
            // foreign-key column of another type is converted to the primary key's type, and the
            // relation is added without constraints. Every exception is rethrown as a plain
            // Exception carrying only the message.
            try
            {
               string pkTableName = relInfo.PrimaryKey.TableName;
               string fkTableName = relInfo.ForeignKey.TableName;

                CheckTableExist(pkTableName, dsv);
                CheckTableExist(fkTableName, dsv);

                var relName = relInfo.Name;
               
                if (dsv.Schema.Relations.Contains(relName)) return;
               
                System.Data.DataColumn fkColumn = dsv.Schema.Tables[fkTableName].Columns[relInfo.ForeignKey.ColumnName];
                System.Data.DataColumn pkColumn = dsv.Schema.Tables[pkTableName].Columns[relInfo.PrimaryKey.ColumnName];

                if (pkColumn == null || fkColumn == null) return; 

                if (pkColumn.DataType != fkColumn.DataType)
                {
                    try
                    {
                        fkColumn.DataType = pkColumn.DataType;
                    }
                    catch (ArgumentException ex)
                    {
                        throw new Exception(string.Format("Не удалось преобразовать тип атрибута: {0}", ex.Message));
                    }
                }
                dsv.Schema.Relations.Add(relName, pkColumn, fkColumn, false);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// IndexOf gives -1 for a missing table, raising TableNotExistException, which is rethrown
        /// as a plain Exception with the same message.
        /// </summary>
        private static void CheckTableExist(string pkTableName, DataSourceView dsv)
        {
            try
            {
                int pkPosition = dsv.Schema.Tables.IndexOf(pkTableName);
                
                if (pkPosition < 0) throw new TableNotExistException(pkTableName);
                
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
       

        #region Обработчики событий
        /// <summary>
        /// Per-run state is reset before the trace starts so nothing from an earlier run reaches
        /// this one. The trace is started even when no script is loaded. RunWorkerAsync throws
        /// InvalidOperationException while the worker is still busy, and that is rethrown with a
        /// prefixed message.
        /// </summary>
        private void buttonApplayScript_Click(object sender, EventArgs e)
        {
            progressBar1.Value = 0;
            errorMessage = string.Empty;
            ultraTreeExLog.Nodes.Clear();
            prevNode = null;
            array.Clear();

            SubscribeToSessionTrace();
            if (!string.IsNullOrEmpty(scriptDoc.InnerXml))
            {
                try
                {
                    backgroundWorker.RunWorkerAsync(scriptDoc.InnerXml);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("При применении патча возникла ошибка: {0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// If the dialog is cancelled, InitializePatchManager still runs and reloads the previously
        /// chosen file, if any. Errors are rethrown with only their message.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "xml package files (*.xmla)|*.xmla";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;
                
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    filescriptpath = openFileDialog.FileName;
                    CheckFileName(filescriptpath);
                    filepath.Text = filescriptpath;
                }

                InitializePatchManager();
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message);
            }
        }

        /// <summary>
        /// Order matters: the document is loaded and its DatabaseIDs rewritten before PatchManager
        /// parses it, and the image list must exist before CollectTree looks images up by key.
        /// </summary>
        private void InitializePatchManager()
        {
            if (string.IsNullOrEmpty(filescriptpath)) return;

            InitializePatchDocument();

            var nsmgr = new XmlNamespaceManager(scriptDoc.NameTable);
            // The namespace of Analysis Services engine XML, bound to the "as" prefix used in the
            // XPath queries.
            nsmgr.AddNamespace("as", "http://schemas.microsoft.com/analysisservices/2003/engine");
            patchManager = new PatchManager(scriptDoc, nsmgr);
            InitializeTreeView();
            CollectTree();
        }

        /// <summary>
        /// Only XmlException is translated; file access errors propagate unchanged.
        /// </summary>
        private void InitializePatchDocument()
        {
            try
            {
                scriptDoc.Load(filescriptpath);
                if (!string.IsNullOrEmpty(scriptDoc.InnerXml))
                {
                    UpdateDatabaseName(databaseName, scriptDoc);
                }
            }
            catch (XmlException exception)
            {
                throw new Exception(string.Format("Ошибка при загрузки файла скрипта: {0}", exception.Message));
            }
        }

        /// <summary>
        /// Every Create, Alter and Delete under the root Batch element is pointed at the chosen
        /// database, whatever database the patch was written for. If the root is not an "as:Batch"
        /// element nothing changes.
        /// </summary>
        private void UpdateDatabaseName(string name, XmlDocument doc)
        {
            var xmlns = new XmlNamespaceManager(doc.NameTable);
            xmlns.AddNamespace("as", "http://schemas.microsoft.com/analysisservices/2003/engine");
            //ищем имена Create
            var nodes = doc.SelectNodes("as:Batch//as:Create", xmlns);
            UpdateNode(nodes, xmlns, name);
            //ищем имена Alter
            var nodesAlter = doc.SelectNodes("as:Batch//as:Alter", xmlns);
            UpdateNode(nodesAlter, xmlns, name);
            //ищем имена Delete
            var nodesDelete = doc.SelectNodes("as:Batch//as:Delete", xmlns);
            UpdateNode(nodesDelete, xmlns, name);
        }

        /// <summary>
        /// Only DatabaseID elements that already exist are overwritten; none are created.
        /// </summary>
        private void UpdateNode(XmlNodeList list, XmlNamespaceManager xmlns, string name)
        {
            foreach (XmlNode node in list)
            {
                if(node.SelectSingleNode("as:Object/as:DatabaseID", xmlns) != null)
                    node.SelectSingleNode("as:Object/as:DatabaseID", xmlns).InnerText = name;
                if (node.SelectSingleNode("as:ParentObject/as:DatabaseID", xmlns) != null)
                    node.SelectSingleNode("as:ParentObject/as:DatabaseID", xmlns).InnerText = name;
            }
        }

        private void InitializeTreeView()
        {
            // Pure green pixels of the form are drawn transparent.
            TransparencyKey = Color.FromArgb(0, 255, 0);

            // A new ImageList is created on each file load; the keys added here are the ones
            // CollectTree and AddStateImage look up.
            treeViewPatchObj.ImageList = new ImageList();
            treeViewPatchObj.ImageList.Images.Add("cube", Resources.cube);
            treeViewPatchObj.ImageList.Images.Add("dimension", Resources.dimension);
            treeViewPatchObj.ImageList.Images.Add("dsv", Resources.dsv);
            treeViewPatchObj.ImageList.Images.Add("DB", Resources.DB);

            treeViewPatchObj.ImageList.Images.Add("Inserted", Resources.Inserted);
            treeViewPatchObj.ImageList.Images.Add("Delete", Resources.Delete);
            treeViewPatchObj.ImageList.Images.Add("Edited", Resources.Edited);
        }

        /// <summary>
        /// Builds one root node per cube, dimension, DSV and database object, each with a state
        /// image from AddStateImage followed by its type image; objects of other types are left
        /// out.
        /// </summary>
        private void CollectTree()
        {
            treeViewPatchObj.Nodes.Clear();

            foreach (BaseAMOObject amoObj in PatchManager.Analysis().Values)
            {
                if (amoObj is AMOCube)
                {
                    var _cube = new SMOCube((AMOCube)amoObj);
                    var cubeNode = new CubeForScript((AMOCube)amoObj, _cube);
                    AddStateImage(amoObj, cubeNode);
                    cubeNode.LeftImages.Add(treeViewPatchObj.ImageList.Images["cube"]);
                    treeViewPatchObj.Nodes.Add(cubeNode);

                }
                else if (amoObj is AMODimension)
                {
                    var _dim = new SMODimension((AMODimension)amoObj);
                    var dimensionNode = new DimensionObjectForScript((AMODimension)amoObj, _dim);
                    AddStateImage(amoObj, dimensionNode);
                    dimensionNode.LeftImages.Add(treeViewPatchObj.ImageList.Images["dimension"]);
                    treeViewPatchObj.Nodes.Add(dimensionNode);
                }

                else if (amoObj is AMODSV)
                {
                    var _dsv = new SMODSV((AMODSV)amoObj);
                    var dsvNode = new DSVObjectForScript((AMODSV)amoObj, _dsv);
                    AddStateImage(amoObj, dsvNode);
                    dsvNode.LeftImages.Add(treeViewPatchObj.ImageList.Images["dsv"]);
                    treeViewPatchObj.Nodes.Add(dsvNode);
                }
                else if (amoObj is AMODatabase)
                {
                    var _db = new SMODatabase((AMODatabase)amoObj);
                    var dbNode = new DatabaseObjectForScript((AMODatabase)amoObj, _db);
                    AddStateImage(amoObj, dbNode);
                    dbNode.LeftImages.Add(treeViewPatchObj.ImageList.Images["DB"]);
                    treeViewPatchObj.Nodes.Add(dbNode);
                }
            }

            // Selects the first node when the tree is not empty.
            if (treeViewPatchObj.Nodes.Count != 0) treeViewPatchObj.Nodes[0].Selected = true;
        }

        /// <summary>
        /// After a database change, sets Database on the ControlOblect of each root node of the
        /// four script node types to the new name.
        /// </summary>
        private void UpdateTree()
        {
            foreach (UltraTreeNode _childNode in treeViewPatchObj.Nodes)
            {

                if (_childNode is CubeForScript)
                {
                    ((CubeForScript)_childNode).ControlOblect.Database = databaseName;
                }
                if (_childNode is DimensionObjectForScript)
                {
                    ((DimensionObjectForScript)_childNode).ControlOblect.Database = databaseName;
                }

                if (_childNode is DSVObjectForScript)
                {
                    ((DSVObjectForScript)_childNode).ControlOblect.Database = databaseName;
                }
                if (_childNode is DatabaseObjectForScript)
                {
                    ((DatabaseObjectForScript)_childNode).ControlOblect.Database = databaseName;
                }
            }
        }

        /// <summary>
        /// Case-sensitive match; any other method leaves the node without a state image.
        /// </summary>
        private void AddStateImage(IBaseObjForScript obj, UltraTreeNode node)
        {
            switch (obj.Method)
            {
                case "Create":
                    node.LeftImages.Add(treeViewPatchObj.ImageList.Images["Inserted"]);
                    break;
                case "Alter":
                    node.LeftImages.Add(treeViewPatchObj.ImageList.Images["Edited"]);
                    break;
                case "Delete":
                    node.LeftImages.Add(treeViewPatchObj.ImageList.Images["Delete"]);
                    break;
            }
        }


        /// <summary>
        /// Возвращает иницилизированный PathManager
        /// </summary>
        public PatchManager PatchManager
        {
            // Built lazily on first read; stays null if no file has been chosen, because
            // InitializePatchManager then returns at once. The setter replaces the manager without
            // rebuilding the tree.
            get
            {
                if (patchManager != null) return patchManager;

                InitializePatchManager();
                return patchManager;
            }
            set { patchManager = value; }
        }

        /// <summary>
        /// Never returns false: a missing file or an extension other than exactly ".xmla" (so
        /// ".XMLA" too) throws.
        /// </summary>
        private static bool CheckFileName(string name)
        {
            if (!File.Exists(name) || new FileInfo(name).Extension != ".xmla")
                throw new Exception("Некорректное имя файла скрипта");
            return true;
        }


        private void treeViewPatchObj_AfterSelect(object sender, SelectEventArgs e)
        {
            // Takes the first newly selected node and shows its SmoObject in the property grid.
            var nodeBase = ((BaseTreeNode)(e.NewSelections[0]));
            propertyGrid.SelectedObject = nodeBase.SmoObject;
        }

        private void filepath_TextChanged(object sender, EventArgs e)
        {
            CheckAllowApplay();
        }

        /// <summary>
        /// The patch and tree are rewritten only when a script is loaded; Apply is re-evaluated in
        /// both cases.
        /// </summary>
        private void databasesBox_SelectedValueChanged(object sender, EventArgs e)
        {
            databaseName = databasesBox.SelectedItem.ToString();

            if (!string.IsNullOrEmpty(scriptDoc.InnerXml))
            {
                UpdateDatabaseName(databaseName, scriptDoc);
                UpdateTree();
            }
            CheckAllowApplay();
        }

        /// <summary>
        /// Apply is enabled only when both a database and a file path are shown.
        /// </summary>
        private void CheckAllowApplay()
        {
            if (string.IsNullOrEmpty(databasesBox.Text) || string.IsNullOrEmpty(filepath.Text))
                buttonApplayScript.Enabled = false;
            else buttonApplayScript.Enabled = true;
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes the log tree to the chosen XML file; Operation is stopped and released in finally
        /// even if saving throws.
        /// </summary>
        private void btSaveLog_Click(object sender, EventArgs e)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "xml files (*.xml)|*.xml";
            saveFileDialog.FilterIndex = 2;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = "scriptLog";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                var oper = new Operation();
                try
                {
                    oper.Text = "Сохранение логов";
                    oper.StartOperation();
                    ultraTreeExLog.SaveAsXml(saveFileDialog.FileName);
                }
                finally
                {
                    oper.StopOperation();
                    oper.ReleaseThread();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: Apply starts disabled, the path box is read-only so only the file
        /// dialog changes it, and the database combo is a drop-down list.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTree.Override logOverride = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.UltraWinTree.Override patchObjOverride = new Infragistics.Win.UltraWinTree.Override();
            this.button1 = new System.Windows.Forms.Button();
            this.filepath = new System.Windows.Forms.TextBox();
            this.buttonApplayScript = new System.Windows.Forms.Button();
            this.labelObj = new Infragistics.Win.Misc.UltraLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.labelServerEvent = new Infragistics.Win.Misc.UltraLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btSaveLog = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.databasesBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ultraTreeExLog = new Garvefen.FM.Client.Components.UltraTreeEx();
            this.treeViewPatchObj = new Garvefen.FM.Client.Components.UltraTreeEx();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeExLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewPatchObj)).BeginInit();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(756, 62);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(35, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // filepath
            // 
            this.filepath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.filepath.Location = new System.Drawing.Point(3, 64);
            this.filepath.Name = "filepath";
            this.filepath.ReadOnly = true;
            this.filepath.Size = new System.Drawing.Size(747, 20);
            this.filepath.TabIndex = 3;
            this.filepath.TextChanged += new System.EventHandler(this.filepath_TextChanged);
            // 
            // buttonApplayScript
            // 
            this.buttonApplayScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonApplayScript.Enabled = false;
            this.buttonApplayScript.Location = new System.Drawing.Point(634, 6);
            this.buttonApplayScript.Name = "buttonApplayScript";
            this.buttonApplayScript.Size = new System.Drawing.Size(75, 23);
            this.buttonApplayScript.TabIndex = 4;
            this.buttonApplayScript.Text = "Применить";
            this.buttonApplayScript.UseVisualStyleBackColor = true;
            this.buttonApplayScript.Click += new System.EventHandler(this.buttonApplayScript_Click);
            // 
            // labelObj
            // 
            this.labelObj.AutoSize = true;
            this.labelObj.Location = new System.Drawing.Point(3, 99);
            this.labelObj.Name = "labelObj";
            this.labelObj.Size = new System.Drawing.Size(137, 14);
            this.labelObj.TabIndex = 6;
            this.labelObj.Text = "Список объектов в патче";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 119);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeViewPatchObj);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid);
            this.splitContainer1.Size = new System.Drawing.Size(805, 290);
            this.splitContainer1.SplitterDistance = 266;
            this.splitContainer1.TabIndex = 7;
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(535, 290);
            this.propertyGrid.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.ultraTreeExLog);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Controls.Add(this.labelServerEvent);
            this.panel1.Location = new System.Drawing.Point(0, 429);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(805, 169);
            this.panel1.TabIndex = 8;
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 146);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(805, 23);
            this.progressBar1.TabIndex = 3;
            // 
            // labelServerEvent
            // 
            this.labelServerEvent.AutoSize = true;
            this.labelServerEvent.Location = new System.Drawing.Point(3, 7);
            this.labelServerEvent.Name = "labelServerEvent";
            this.labelServerEvent.Size = new System.Drawing.Size(186, 14);
            this.labelServerEvent.TabIndex = 2;
            this.labelServerEvent.Text = "Регистрируемые события сервера";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btSaveLog);
            this.panel2.Controls.Add(this.btCancel);
            this.panel2.Controls.Add(this.buttonApplayScript);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 598);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(805, 37);
            this.panel2.TabIndex = 9;
            // 
            // btSaveLog
            // 
            this.btSaveLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSaveLog.Location = new System.Drawing.Point(3, 6);
            this.btSaveLog.Name = "btSaveLog";
            this.btSaveLog.Size = new System.Drawing.Size(97, 23);
            this.btSaveLog.TabIndex = 6;
            this.btSaveLog.Text = "Сохранить лог";
            this.btSaveLog.UseVisualStyleBackColor = true;
            this.btSaveLog.Click += new System.EventHandler(this.btSaveLog_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(716, 6);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "Отмена";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // databasesBox
            // 
            this.databasesBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.databasesBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.databasesBox.FormattingEnabled = true;
            this.databasesBox.Location = new System.Drawing.Point(3, 21);
            this.databasesBox.Name = "databasesBox";
            this.databasesBox.Size = new System.Drawing.Size(747, 21);
            this.databasesBox.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(196, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Выберите многомерную базу данных";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(134, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Выберите файл с патчем";
            // 
            // ultraTreeExLog
            // 
            this.ultraTreeExLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ultraTreeExLog.Location = new System.Drawing.Point(0, 27);
            this.ultraTreeExLog.Name = "ultraTreeExLog";
            this.ultraTreeExLog.Override = logOverride;
            this.ultraTreeExLog.Size = new System.Drawing.Size(805, 119);
            this.ultraTreeExLog.TabIndex = 4;
            // 
            // treeViewPatchObj
            // 
            this.treeViewPatchObj.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewPatchObj.Location = new System.Drawing.Point(0, 0);
            this.treeViewPatchObj.Name = "treeViewPatchObj";
            this.treeViewPatchObj.Override = patchObjOverride;
            this.treeViewPatchObj.Size = new System.Drawing.Size(266, 290);
            this.treeViewPatchObj.TabIndex = 0;
            this.treeViewPatchObj.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.treeViewPatchObj_AfterSelect);
            // 
            // ApplayPatchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 635);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.databasesBox);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.labelObj);
            this.Controls.Add(this.filepath);
            this.Controls.Add(this.button1);
            this.Name = "ApplayPatchForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Применение патча";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeExLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewPatchObj)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
