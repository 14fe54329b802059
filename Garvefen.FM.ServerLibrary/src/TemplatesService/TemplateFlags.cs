using System;
using System.ComponentModel;

namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Признаки шаблона (столбец Flags); в гриде каждый показан своей иконкой шириной 16 точек.
    /// </summary>
    [Flags]
    public enum TemplateFlags
    {
        None = 0,

        [Description("Документ шаблона открыт на редактирование")]
        IsEditing = 1,

        [Description("Шаблон содержит документ")]
        HasDocument = 2,

        [Description("Документ шаблона изменен после добавления")]
        IsChanged = 4
    }
}
