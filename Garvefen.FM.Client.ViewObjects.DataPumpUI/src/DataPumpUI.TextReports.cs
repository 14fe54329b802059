/*
 * Shows text-report results in a grid, loads each report file's parts into text panes, and keeps
 * navigation history for a left and a right file browser. Setting up the grid bands locks editing
 * and copies column captions from the result DataSet. Activating a file row sets the shared
 * fileIndex, which then selects both the fixed parameters shown and the files loaded into the part
 * tabs. Each browser pane keeps a visited-path list and a current index, and its current-path
 * setter keeps the browser, caption box, history and toolbar status in step.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.IO;
using Garvefen.FM.ServerLibrary;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Infragistics.Win;
using Infragistics.Win.UltraWinProgressBar;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Интерфейс DataPump
    /// </summary>
    public partial class DataPumpUI : BaseViewObj
    {
        private delegate void SetUpbPositionDelegate(UltraProgressBar upb, int Position);
        private delegate void SetUpbTextDelegate(UltraProgressBar upb, string Text);
        private delegate void SetUpbVisibleDelegate(UltraProgressBar upb, bool Visible);
        private delegate void SetUlTextDelegate(UltraLabel ul, string Text);
        private delegate void SetUlVisibleDelegate(UltraLabel ul, bool Visible);
        private delegate void SetUbtnEnableDelegate(UltraButton ubtn, bool Enable);
        private delegate void SetSelectedTabDelegate(UltraTabControl utc, UltraTab tab);
        #region Методы установки свойств контролов на 

        /// <summary>
        /// Band 0 takes its captions from table 0, and every later band takes them from table 1,
        /// even if the DataSet has more tables. Both index columns are hidden in every band. The
        /// top band also blocks delete and update, while child bands only block adding rows.
        /// </summary>
        private void InitBands()
        {
            if (textRepResultDataSet != null && textRepResultDataSet.Tables.Count > 0)
            {
                UltraGridBand facts = dpv.ugReportData.DisplayLayout.Bands[0];
                facts.Override.AllowDelete = DefaultableBoolean.False;
                facts.Override.AllowUpdate = DefaultableBoolean.False;
                facts.Override.AllowAddNew = AllowAddNew.No;
                facts.Columns[textRepPump.FileIndexFieldName].Hidden = true;
                facts.Columns[textRepPump.TableIndexFieldName].Hidden = true;
                DataTable dt = textRepResultDataSet.Tables[0];
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    DataColumn curColumn = dt.Columns[i];
                    facts.Columns[curColumn.ColumnName].Header.Caption = curColumn.Caption;
                }
                if (textRepResultDataSet.Tables.Count > 1)
                {
                    dt = textRepResultDataSet.Tables[1];
                    for (int i = 1; i < dpv.ugReportData.DisplayLayout.Bands.Count; i++)
                    {
                        UltraGridBand nextBand = dpv.ugReportData.DisplayLayout.Bands[i];
                        nextBand.Override.AllowAddNew = AllowAddNew.No;
                        nextBand.Columns[textRepPump.FileIndexFieldName].Hidden = true;
                        nextBand.Columns[textRepPump.TableIndexFieldName].Hidden = true;
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            DataColumn curColumn = dt.Columns[j];
                            nextBand.Columns[curColumn.ColumnName].Header.Caption = curColumn.Caption;
                        }
                    }
                }
            }
        }
        #endregion

        private void ugReportData_AfterRowActivate(object sender, EventArgs e)
        {
            // Only rows with child bands change the selection. The row's position within its band
            // becomes fileIndex, so activating the third file row sets fileIndex to 2 and reloads
            // that file's parameters and parts.
            if (dpv.ugReportData.ActiveRow.ChildBands != null)
            {
                fileIndex = dpv.ugReportData.ActiveRow.Index;
                FillFixedParamsGrid();
                FillFileTextBoxes();
            }
        }

        private void ugFixedParameters_CellChange(object sender, CellEventArgs e)
        {
            // The row is matched by the text of its Name cell against the keys in fixedParams for
            // the current fileIndex. If either lookup fails, the edit is not stored anywhere.
            string name = dpv.ugFixedParameters.ActiveRow.Cells["Name"].Text;
            if (fixedParams.ContainsKey(fileIndex) && fixedParams[fileIndex].ContainsKey(name))
            {
                FixedParameter fp = fixedParams[fileIndex][name];
                fp.Value = e.Cell.Text;
                // Writing fp back into the dictionary keeps the edit even if FixedParameter is a
                // value type, where fp would only be a copy.
                fixedParams[fileIndex][name] = fp;
            }
        }

        private void FillFixedParamsGrid()
        {
            // Rows are cleared first so that switching files replaces the list rather than
            // appending to it. The grid is read from textRepPump.FixedParameters, not from the
            // fixedParams dictionary that edits update.
            dpv.dsFixedParameters.Tables[0].Rows.Clear();
            if (textRepPump.FixedParameters.ContainsKey(fileIndex))
            {
                FixedParameter fp;
                foreach (string key in textRepPump.FixedParameters[fileIndex].Keys)
                {
                    fp = textRepPump.FixedParameters[fileIndex][key];
                    // A non-empty caption is shown in place of the dictionary key. Rows appear in
                    // the dictionary's key enumeration order.
                    if (fp.Caption != string.Empty)
                    {
                        dpv.dsFixedParameters.Tables[0].Rows.Add(fp.Caption, fp.Value);
                    }
                    else
                    {
                        dpv.dsFixedParameters.Tables[0].Rows.Add(key, fp.Value);
                    }
                }
            }
        }

        private void HideTextRepParts()
        {
            // Every tab starts hidden, and FillFileTextBoxes shows again only the parts whose file
            // exists.
            for (int i = 0; i < dpv.utcReportParts.Tabs.Count; i++)
            {
                dpv.utcReportParts.Tabs[i].Visible = false;
            }
        }

        /// <summary>
        /// Each list in RepFilesLists is one report part, and its entry at fileIndex is that part's
        /// file for the selected row. If a file is missing, its tab stays hidden and its text box
        /// keeps whatever text it held before.
        /// </summary>
        private void FillFileTextBoxes()
        {
            Encoding enc866 = Encoding.GetEncoding(866);
            FileInfo fi;
            HideTextRepParts();
            for (int i = 0; i < textRepPump.RepFilesLists.Count; i++)
            {
                fi = ConvertLocalPathToUNC(textRepPump.RepFilesLists[i][fileIndex]);
                if (fi.Exists)
                {
                    FileStream fs = fi.OpenRead();
                    StreamReader sr;
                    // With the Ascii setting the reader uses its default UTF-8 decoding with
                    // byte-order-mark detection; any other setting decodes with code page 866.
                    if (textRepPump.FilesCharacterSet == CharacterSet.Ascii)
                    {
                        sr = new StreamReader(fs);
                    }
                    else
                    {
                        sr = new StreamReader(fs, enc866);
                    }
                    string allText = sr.ReadToEnd();
                    sr.Close();
                    // The text is split only on CRLF pairs, so a lone LF stays inside a line.
                    string[] textAsLines = allText.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    // Only the first three parts have text boxes. A fourth list would still be
                    // read, and its tab shown if one exists, but no text would be set.
                    switch (i)
                    {
                        case 0:
                            dpv.rtbPart1.Lines = textAsLines;
                            break;
                        case 1:
                            dpv.rtbPart2.Lines = textAsLines;
                            break;
                        case 2:
                            dpv.rtbPart3.Lines = textAsLines;
                            break;
                    }
                    if (i < dpv.utcReportParts.Tabs.Count)
                    {
                        dpv.utcReportParts.Tabs[i].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each byte is cast straight to a char, so values 0–255 become U+0000–U+00FF with no
        /// code-page decoding. For example, {0x41, 0x42} gives "AB".
        /// </summary>
        public static string BytesArrayToString(byte[] byteArray)
        {
            string outString = string.Empty;
            for (int i = 0; i < byteArray.GetLength(0); i++)
            {
                outString += Convert.ToString((char)byteArray[i]);
            }
            return outString;
        }

        /// <summary>
        /// Re-roots a local path under the data-sources UNC path. The last segment of the UNC root
        /// is taken as the folder name to look for. Local segments after the first case-insensitive
        /// match of that name are appended to the root. For example, root \\srv\share\Data and
        /// local C:\Pump\Data\Sub\f.txt give \\srv\share\Data\Sub\f.txt. If the name never occurs,
        /// only the root path is returned.
        /// </summary>
        private FileInfo ConvertLocalPathToUNC(FileInfo file)
        {
            // Trimming the trailing backslash keeps the last split segment from being empty, which
            // would make the folder name empty.
            string srcFolderUNCPath = this.GetDataSourcesUNCPath().TrimEnd(new char[] { '\\' });
            string localPath = file.FullName;
            string[] localSegments = localPath.Split(new string[] { "\\" }, StringSplitOptions.None), rootSegments = srcFolderUNCPath.Split(new string[] { "\\" }, StringSplitOptions.None), resultSegments = new string[rootSegments.GetLength(0)];
            Array.Copy(rootSegments, 0, resultSegments, 0, rootSegments.GetLength(0));
            string rootFolderName = rootSegments[rootSegments.GetLength(0) - 1];
            bool fileIndexStarted = false;
            for (int i = 0; i < localSegments.GetLength(0); i++)
            {
                // Appending happens before the match test, so the matching segment itself is not
                // copied. A later segment with the same name is copied, because the flag stays
                // set.
                if (fileIndexStarted)
                {
                    Array.Resize(ref resultSegments, resultSegments.GetLength(0) + 1);
                    resultSegments[resultSegments.GetLength(0) - 1] = localSegments[i];
                }
                if (localSegments[i].ToUpper() == rootFolderName.ToUpper())
                {
                    fileIndexStarted = true;
                }
            }
            return new FileInfo(String.Join("\\", resultSegments).TrimEnd(new char[] { '\\' }).Trim());
        }

        /// <summary>
        /// Keeps browser-style history in the list. A path already present, compared
        /// case-insensitively, just moves the index to it; since the loop does not stop, the last
        /// match wins. Otherwise entries after the current index are dropped and the path is
        /// appended. For example, [A,B,C] at index 0 plus D gives [A,D] at index 1.
        /// </summary>
        private static void SyncPathsVisited(ArrayList pathsVisited, ref int currentPathIndex, string path)
        {
            bool found = false;
            for (int i = 0; i < pathsVisited.Count; i++)
            {
                if (String.Compare(path, pathsVisited[i] as String, true) == 0)
                {
                    currentPathIndex = i;
                    found = true;
                }
            }
            if (!found)
            {
                // Math.Max covers an index of -1, so firstToRemove becomes 0 and the whole list is
                // cleared before the append.
                int firstToRemove = Math.Max(currentPathIndex + 1, 0);
                if (firstToRemove < pathsVisited.Count)
                {
                    pathsVisited.RemoveRange(firstToRemove, pathsVisited.Count - firstToRemove);
                }
                // ArrayList.Add returns the new element's position, which becomes the current
                // index.
                currentPathIndex = pathsVisited.Add(path);
            }
        }

        private string LeftCurrentPath
        {
            get
            {
                // An index outside the list, including -1 or any index into an empty list, yields
                // an empty string.
                if ((LeftCurrentPathIndex < 0) || (LeftCurrentPathIndex > (leftPathsVisited.Count - 1)))
                {
                    return String.Empty;
                }
                return leftPathsVisited[LeftCurrentPathIndex] as String;
            }
            set
            {
                // This comparison is case-sensitive, unlike the history match, so a path differing
                // only in case navigates again but reuses the existing history entry.
                if (value != LeftCurrentPath)
                {
                    dpv.wbLeftBrowser.Navigate(value);
                    dpv.tstbLeftBrowserCaption.Text = value;
                    dpv.tstbLeftBrowserCaption.ToolTipText = value;
                    SyncPathsVisited(leftPathsVisited, ref leftCurrentPathIndex, value);
                    // SyncPathsVisited updates the field through ref, which bypasses the property.
                    // Reassigning it through the property runs the toolbar status refresh.
                    LeftCurrentPathIndex = leftCurrentPathIndex;
                }
            }
        }

        private string RightCurrentPath
        {
            get
            {
                if ((RightCurrentPathIndex < 0) || (RightCurrentPathIndex > (rightPathsVisited.Count - 1)))
                {
                    return String.Empty;
                }
                return rightPathsVisited[RightCurrentPathIndex] as String;
            }
            set
            {
                // Mirrors LeftCurrentPath for the right pane, using its own history list and
                // index.
                if (value != RightCurrentPath)
                {
                    dpv.wbRightBrowser.Navigate(value);
                    dpv.tstbRightBrowserCaption.Text = value;
                    dpv.tstbRightBrowserCaption.ToolTipText = value;
                    SyncPathsVisited(rightPathsVisited, ref rightCurrentPathIndex, value);
                    RightCurrentPathIndex = rightCurrentPathIndex;
                }
            }
        }

        private int LeftCurrentPathIndex
        {
            get
            {
                return leftCurrentPathIndex;
            }
            set
            {
                // Index changes made through this setter also refresh the left toolbar state.
                leftCurrentPathIndex = value;
                SetFileManagerLeftToolbarStatus();
            }
        }

        private int RightCurrentPathIndex
        {
            get
            {
                return rightCurrentPathIndex;
            }
            set
            {
                rightCurrentPathIndex = value;
                SetFileManagerRightToolbarStatus();
            }
        }

        private FolderViewMode LeftBrowserViewMode
        {
            get
            {
                return leftBrowserViewMode;
            }
            set
            {
                leftBrowserViewMode = value;
                // The stored mode is also applied to the browser through its window handle, so the
                // field and the displayed view change together.
                FileManager.SetFolderView(dpv.wbLeftBrowser.Handle, leftBrowserViewMode);
            }
        }

        private FolderViewMode RightBrowserViewMode
        {
            get
            {
                return rightBrowserViewMode;
            }
            set
            {
                rightBrowserViewMode = value;
                // Mirrors LeftBrowserViewMode for the right browser.
                FileManager.SetFolderView(dpv.wbRightBrowser.Handle, rightBrowserViewMode);
            }
        }
    }
}
