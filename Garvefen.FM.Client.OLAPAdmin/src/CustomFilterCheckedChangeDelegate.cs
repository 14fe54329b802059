using System;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Обработчик кнопки пользовательского фильтра списка.
    /// </summary>
    public delegate void CustomFilterCheckedChangeDelegate(object sender, EventArgs e);
}
