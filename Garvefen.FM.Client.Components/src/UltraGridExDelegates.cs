using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;

namespace Garvefen.FM.Client.Components
{
    /// <summary>Настройка раскладки грида после привязки данных.</summary>
    public delegate void GridInitializeLayout(object sender, InitializeLayoutEventArgs e);

    /// <summary>Инициализация строки грида.</summary>
    public delegate void InitializeRow(object sender, InitializeRowEventArgs e);

    /// <summary>Нажатие кнопки тулбара, которую грид не обрабатывает сам.</summary>
    public delegate void ToolBarToolsClick(object sender, ToolClickEventArgs e);

    /// <summary>Обновление данных грида; true, если данные перезагружены.</summary>
    public delegate bool RefreshData(object sender);

    /// <summary>Запрос настроек столбцов грида (заголовки, видимость, порядок).</summary>
    public delegate GridColumnsStates GetGridColumnsState(object sender);

    /// <summary>Сохранение изменений таблицы грида владельцем; true, если изменения сохранены.</summary>
    public delegate bool SaveChanges(object sender);

    /// <summary>Сохранение или загрузка данных грида (XML, Excel) силами владельца; true при успехе.</summary>
    public delegate bool SaveLoadXML(object sender);

    /// <summary>Работа с данными грида силами владельца (отмена изменений, очистка таблицы).</summary>
    public delegate void DataWorking(object sender);

    /// <summary>Добавлена строка грида.</summary>
    public delegate void AfterRowInsert(object sender, UltraGridRow row);
    public delegate void BeforeCellDeactivate(object sender, System.ComponentModel.CancelEventArgs e);
    public delegate void ClickCellButton(object sender, CellEventArgs e);
    public delegate void CellChange(object sender, CellEventArgs e);

    /// <summary>Указатель мыши вошел в элемент грида.</summary>
    public delegate void MouseEnterElement(object sender, UIElementEventArgs e);

    /// <summary>Указатель мыши покинул элемент грида.</summary>
    public delegate void MouseLeaveElement(object sender, UIElementEventArgs e);

    /// <summary>Удаление выделенных данных силами владельца грида.</summary>
    public delegate void DeleteDataSourceEventHandler(object sender);

    /// <summary>Нажата кнопка в ячейке.</summary>

    /// <summary>Значение серверного фильтра столбца columnName из справочника; true, если выбрано.</summary>
    public delegate bool GetHandbookValue(object sender, string columnName, ref object handbookValue);

    /// <summary>Заполнение списка значений столбца columnName в диалоге серверного фильтра.</summary>
    public delegate void GetServerFilterCustomDialogColumnsList(object sender, ValueList valueList, string columnName);
}
