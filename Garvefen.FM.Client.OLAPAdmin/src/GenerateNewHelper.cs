using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Garvefen.FM.Client.DWUtils;
using Garvefen.FM.Client.OLAPResources;
using Garvefen.FM.Client.OLAPStructures;
using Garvefen.FM.Client.TreeLogger;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Класс, который выполняет генерацию новых многомерных объектов на основании методики.
    /// </summary>
    internal static class GenerateNewHelper
    {
        private static frmPropGrid CreateSettingsForm(GeneratorSettings generatorSettings)
        {
            // The closing handler is attached here so validation runs before ShowDialog returns.
            return new frmPropGrid(new FormClosingEventHandler(FormClosingHandler), "Установите параметры генерация новых объектов многомерной базы") { propGrid = { SelectedObject = generatorSettings } };
        }

        /// <summary>
        /// Генератор новых многомерных объектов на основании методоки.
        /// </summary>
        /// <param name="owner">Окно-владелец.</param>
        public static void Generate(IWin32Window owner)
        {
            GeneratorSettings generatorSettings = new GeneratorSettings();       // настройки генератора
            frmPropGrid settingsForm = CreateSettingsForm(generatorSettings);    // форма с настройками

            // Nothing is read or written unless the dialog was confirmed with OK.
            if(settingsForm.ShowDialog(owner) == DialogResult.OK)
            {
                List<DimensionInfoBase> dimensionsInfo;
                List<CubeInfoBase> cubesInfo;
                OLAPGenerator generator = new OLAPGenerator();
                // The loops below rely on ReadGlobalPackage filling both out lists.
                generator.ReadGlobalPackage(generatorSettings, out dimensionsInfo, out cubesInfo);

                // сгенерируем имя каталога, куда будут писаться новые многомерные объекты
                string newCatalog = "\\OLAP2005 " + DateTime.Now.ToString("yyyy_MM_dd_HHmmss");
                // Both paths share one timestamp taken once, so dimensions and cubes land under
                // the same run folder. The stamp has one-second resolution, so two runs in the
                // same second reuse the folder.
                string newDimensionsPath = generatorSettings.NewObjectsDir + newCatalog + "\\Dimensions";
                string newCubesPath = generatorSettings.NewObjectsDir + newCatalog + "\\Cubes";
                
                // запишем сгенерированные многомерные объекты в каталоги
                DirectoryInfo dir = Directory.CreateDirectory(newDimensionsPath);

                XmlWriterSettings newDimensionsWriterSettings = Utils.GetXmlWriterSettings(false);
                // сериализуем все измерения
                for (int i = 0; i < dimensionsInfo.Count; i++)
                {
                    // The file name is the object's Name, so two dimensions with the same Name
                    // write to the same file and the later one wins.
                    XmlWriter dimWriter = XmlWriter.Create(dir.FullName + "\\" + dimensionsInfo[i].Name + ".fmdimension", newDimensionsWriterSettings);
                    dimensionsInfo[i].ToXML(dimWriter);
                    // Flush before Close so all buffered XML reaches the file.
                    dimWriter.Flush();
                    dimWriter.Close();
                }

                // создадим каталог для кубов
                DirectoryInfo dirCubes = Directory.CreateDirectory(newCubesPath);
                // сериализуем все кубы с теми же настройками записи
                for(int i = 0; i < cubesInfo.Count; i++)
                {
                    // Cubes reuse the dimension writer settings; duplicate cube names overwrite
                    // each other in the same way.
                    XmlWriter cubWriter = XmlWriter.Create(dirCubes.FullName + "\\" + cubesInfo[i].Name + ".fmcube", newDimensionsWriterSettings);
                    cubesInfo[i].ToXML(cubWriter);
                    cubWriter.Flush();
                    cubWriter.Close();
                }
            }
        }

        /// <summary>
        /// Обработчик закрытия формы с настройками генератора.
        /// </summary>
        /// <param name="sender">Объект-источник события.</param>
        /// <param name="e">Параметры события.</param>
        private static void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            // Проверка параметров. Если заданы не все, то отменим закрытие формы
            if (sender is frmPropGrid)
            {
                frmPropGrid frmSettings = sender as frmPropGrid;
                // FormClosing fires on every close, so only an OK close is checked; Cancel or the
                // window's close button closes the form without validation.
                if (frmSettings.DialogResult == DialogResult.OK)
                {
                    GeneratorSettings genSettings = (GeneratorSettings)frmSettings.propGrid.SelectedObject;

                    if (string.IsNullOrEmpty(genSettings.NewObjectsDir) ||
                        string.IsNullOrEmpty(genSettings.PackageDir) ||
                        string.IsNullOrEmpty(genSettings.PackageFileName) ||
                        string.IsNullOrEmpty(genSettings.SemanticsFileName))
                    {
                        Messanger.Error("Вы задали не все параметры для генерации!");
                        // Cancelling the close keeps the dialog open, so ShowDialog returns OK
                        // only once all four settings are non-empty.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
