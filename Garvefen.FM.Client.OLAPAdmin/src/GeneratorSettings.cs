/*
 * Holds the paths used for package generation, and DisplayName supplies the captions a
 * PropertyGrid shows. OLAPGenerator combines PackageDir with the package and semantics file names.
 */
using System.ComponentModel;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Параметры генерации новых многомерных объектов по методике.
    /// </summary>
    public class GeneratorSettings
    {
        [DisplayName("Каталог новых объектов")]
        public string NewObjectsDir { get; set; }

        [DisplayName("Каталог пакета")]
        public string PackageDir { get; set; }

        [DisplayName("Файл пакета")]
        public string PackageFileName { get; set; }

        [DisplayName("Файл семантик")]
        public string SemanticsFileName { get; set; }
    }
}
