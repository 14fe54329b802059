using System;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Components
{
    /// <summary>Настройка раскладки грида после привязки данных.</summary>
    public delegate void GridInitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    /// <summary>Инициализация строки грида.</summary>
    public delegate void GridInitializeRowEventHandler(object sender, InitializeRowEventArgs e);

    /// <summary>Нажатие кнопки тулбара, которую грид не обрабатывает сам.</summary>
    public delegate void GridToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>Обновление данных грида; true, если данные перезагружены.</summary>
    public delegate bool RefreshDataEventHandler(object sender);

    /// <summary>Запрос настроек столбцов грида (заголовки, видимость, порядок).</summary>
    public delegate GridColumnsStates GetGridColumnsStateEventHandler(object sender);

    /// <summary>Сохранение изменений таблицы грида владельцем; true, если изменения сохранены.</summary>
    public delegate bool SaveChanges(object sender);

    /// <summary>Удаление выделенных данных силами владельца грида.</summary>
    public delegate void DeleteDataSourceEventHandler(object sender);
}
