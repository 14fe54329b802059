/*
 * Holds one annotation's name, value and visibility as plain settable properties, with no checks
 * on them.
 */
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Описание аннотации объекта.
    /// </summary>
    public class AnnotationInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public AnnotationVisibility Visibility { get; set; }
    }
}
