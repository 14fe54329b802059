using System.ComponentModel;

namespace Garvefen.FM.Client.OLAPResources
{
    /// <summary>
    /// Показывает версию в PropertyGrid строкой "версия (время - автор)", раскрытой - ее свойства.
    /// </summary>
    public class DetailedVersionConverter : ExpandableObjectConverter
    {
    }
}
