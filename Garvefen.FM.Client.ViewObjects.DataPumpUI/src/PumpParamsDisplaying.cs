/*
 * Builds editors for a pump program's XML parameters and writes their values back. CreateControls
 * parses the config and gives each Param one editor and one caption label on its panel, with the
 * Param element stored in the editor's Tag. SaveControls parses the config again and finds each
 * tagged editor's Param by Name. It sets that Param's Value and returns the new XML through the
 * ref argument. Both methods return an empty string on success or a message when the XML cannot be
 * parsed.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.ViewObjects.DataPumpUI
{
    /// <summary>
    /// Редакторы параметров программы закачки. Параметры (ProgramConfig) - XML: PumpParams с
    /// GeneralParams (общие) и IndividualParams (параметры программы), в них Param с атрибутами
    /// Name, Caption, Type (Boolean, Integer, String) и Value.
    /// </summary>
    internal class PumpParamsDisplaying
    {
        /// <summary>Главное окно (владелец сообщений).</summary>
        public IWorkplace workplace;

        /// <summary>Создает редакторы параметров на панелях; пустая строка или текст ошибки.</summary>
        public string CreateControls(ref Panel generalParams, ref Panel individualParams, string config)
        {
            // Invalid XML makes Load return null, and then the panels are left untouched.
            XmlDocument document = Load(config);
            if (document == null)
                return "Параметры программы закачки заданы неверно.";
            Fill(generalParams, document.SelectNodes("/PumpParams/GeneralParams/Param"));
            Fill(individualParams, document.SelectNodes("/PumpParams/IndividualParams/Param"));
            return string.Empty;
        }

        /// <summary>Записывает значения редакторов в параметры config; пустая строка или текст ошибки.</summary>
        public string SaveControls(Panel generalParams, Panel individualParams, ref string config)
        {
            XmlDocument document = Load(config);
            if (document == null)
                return "Параметры программы закачки заданы неверно.";
            foreach (Panel panel in new[] { generalParams, individualParams })
            {
                foreach (Control editor in panel.Controls)
                {
                    // Caption labels carry no Tag and are skipped.
                    XmlElement param = editor.Tag as XmlElement;
                    if (param == null)
                        continue;
                    // The search spans the whole document and takes the first match. If a general
                    // and an individual parameter share a Name, both editors write to the first
                    // one.
                    XmlElement saved = (XmlElement)document.SelectSingleNode(string.Format("//Param[@Name='{0}']", param.GetAttribute("Name")));
                    if (saved == null)
                        continue;
                    if (editor is CheckBox)
                        saved.SetAttribute("Value", ((CheckBox)editor).Checked ? "True" : "False");
                    else if (editor is NumericUpDown)
                        saved.SetAttribute("Value", Convert.ToInt32(((NumericUpDown)editor).Value).ToString(CultureInfo.InvariantCulture));
                    else
                        saved.SetAttribute("Value", editor.Text);
                }
            }
            // config is replaced only after every editor has been written, never on a parse error.
            config = document.OuterXml;
            return string.Empty;
        }

        private static XmlDocument Load(string config)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(config);
            }
            catch (XmlException)
            {
                // Only XML parse errors are turned into null.
                return null;
            }
            return document;
        }

        /// <summary>Подпись и редактор каждого параметра, по строке на параметр.</summary>
        private static void Fill(Panel panel, XmlNodeList parameters)
        {
            panel.Controls.Clear();
            // Rows start 8 pixels down and step 28 pixels, so the third parameter sits at 8 + 2 ×
            // 28 = 64.
            int top = 8;
            foreach (XmlElement param in parameters)
            {
                Control editor;
                switch (param.GetAttribute("Type"))
                {
                    case "Boolean":
                        // "true" in any case checks the box; any other value, including a missing
                        // one, leaves it unchecked.
                        editor = new CheckBox { Checked = string.Equals(param.GetAttribute("Value"), "True", StringComparison.OrdinalIgnoreCase), Width = 20 };
                        break;
                    case "Integer":
                        NumericUpDown number = new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Width = 100 };
                        int value;
                        // An empty or non-integer Value is shown as 0, which is then saved as "0"
                        // if left unchanged.
                        number.Value = int.TryParse(param.GetAttribute("Value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
                        editor = number;
                        break;
                    default:
                        // String and any unrecognised Type get a plain text box holding Value as
                        // it stands.
                        editor = new TextBox { Text = param.GetAttribute("Value"), Width = 300 };
                        break;
                }
                editor.Name = param.GetAttribute("Name");
                // SaveControls reads only the Name attribute of this element, so the element may
                // belong to an earlier parse of the config.
                editor.Tag = param;
                editor.Location = new Point(8, top);
                // The label sits 16 pixels right of its editor, at x = 36 for a check box, 116 for
                // a number and 316 for text. The extra 3 pixels line its text up with the editor.
                Label caption = new Label { Text = param.GetAttribute("Caption"), AutoSize = true, Location = new Point(editor.Width + 16, top + 3) };
                panel.Controls.Add(editor);
                panel.Controls.Add(caption);
                top += 28;
            }
        }
    }
}
