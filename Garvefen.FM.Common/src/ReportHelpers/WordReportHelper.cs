/*
 * Fills Word templates through NPOI's XWPFDocument for the FillDocument and ReplaceFields steps of
 * the OfficeReportsHelper base class, reading the file into memory, editing it and overwriting it.
 * A data table goes where a row's first cell text, trimmed, equals that table's mark. Field marks
 * found in body paragraphs and in table-cell paragraphs are replaced across the whole document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Garvefen.FM.ServerLibrary;
using NPOI.XWPF.UserModel;

namespace Garvefen.FM.Common.ReportHelpers
{
    /// <summary>
    /// Отчет в документе Word (docx), через NPOI: строка таблицы документа, первая ячейка которой
    /// содержит метку, заменяется строками таблицы данных; метки полей заменяются в абзацах документа
    /// и его таблиц.
    /// </summary>
    public class WordReportHelper : OfficeReportsHelper
    {
        public WordReportHelper(IScheme scheme)
            : base(scheme)
        {
        }

        protected override void FillDocument(string fileName, DataTable[] tables)
        {
            XWPFDocument document;
            using (MemoryStream template = new MemoryStream(File.ReadAllBytes(fileName)))
                document = new XWPFDocument(template);
            // Every document table is searched for each data table, and the break below only ends
            // the row loop of the current document table, so each document table gets at most one
            // fill per data table.
            for (int i = 0; i < tables.Length; i++)
                foreach (XWPFTable table in document.Tables)
                    for (int r = 0; r < table.Rows.Count; r++)
                        if (table.Rows[r].GetCell(0) != null && table.Rows[r].GetCell(0).GetText().Trim() == TableMark(i))
                        {
                            FillTable(table, r, tables[i]);
                            break;
                        }
            using (FileStream file = File.Create(fileName))
                document.Write(file);
        }

        protected override void ReplaceFields(string fileName, Func<string, string> valueOf)
        {
            XWPFDocument document;
            using (MemoryStream template = new MemoryStream(File.ReadAllBytes(fileName)))
                document = new XWPFDocument(template);
            IEnumerable<XWPFParagraph> paragraphs = document.Paragraphs.Concat(document.Tables
                .SelectMany(t => t.Rows).SelectMany(r => r.GetTableCells()).SelectMany(c => c.Paragraphs));
            // The marks are collected and made distinct first, then each one is replaced once
            // across the whole document, so valueOf is called once per distinct mark.
            foreach (string mark in paragraphs.SelectMany(p => FieldMark.Matches(p.Text).Cast<Match>()).Select(m => m.Value).Distinct().ToList())
                document.FindAndReplaceText(mark, valueOf(mark));
            using (FileStream file = File.Create(fileName))
                document.Write(file);
        }

        private static void FillTable(XWPFTable table, int markRow, DataTable data)
        {
            for (int r = 0; r < data.Rows.Count; r++)
            {
                // Each new row is inserted at the mark row's position plus r, which pushes the
                // mark row down. With 2 data rows at mark row 4, the data takes rows 4 and 5 and
                // the mark moves to 6, which is then removed.
                XWPFTableRow row = table.InsertNewTableRow(markRow + r);
                for (int c = 0; c < data.Columns.Count; c++)
                {
                    object value = data.Rows[r][c];
                    // Dates are written as day.month.year, and other values as their string form,
                    // so null and DBNull give empty text.
                    row.CreateCell().SetText(value is DateTime ? ((DateTime)value).ToString("dd.MM.yyyy") : Convert.ToString(value));
                }
            }
            table.RemoveRow(markRow + data.Rows.Count);
        }
    }
}
