using System;
using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Common
{
    /// <summary>
    /// Главное окно клиента (Workplace), каким его видят модули.
    /// </summary>
    public interface IWorkplace : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Схема сервера, к которому подключен клиент.
        /// </summary>
        IScheme ActiveScheme { get; }

        /// <summary>
        /// Индикатор длительной операции.
        /// </summary>
        IOperation OperationObj { get; }

        /// <summary>
        /// Индикатор хода длительной операции.
        /// </summary>
        IProgress ProgressObj { get; }

        /// <summary>
        /// Строка состояния главного окна; модули добавляют в нее свои панели.
        /// </summary>
        Infragistics.Win.UltraWinStatusBar.UltraStatusBar MainStatusBar { get; }

        /// <summary>
        /// Окно-владелец для диалогов.
        /// </summary>
        IWin32Window WindowHandle { get; }

        /// <summary>
        /// Активная вкладка.
        /// </summary>
        IViewContent ActiveContent { get; }

        /// <summary>
        /// Раскладка вкладок.
        /// </summary>
        IWorkplaceLayout WorkplaceLayout { get; }

        /// <summary>
        /// Заголовок текущего объекта просмотра.
        /// </summary>
        string ViewObjectCaption { get; set; }

        /// <summary>
        /// Режим разработчика: разрешает правку системных данных.
        /// </summary>
        bool IsDeveloperMode { get; }

        /// <summary>
        /// Вкладка закрыта.
        /// </summary>
        event ViewContentEventHandler ViewClosed;

        /// <summary>
        /// Сменилась активная вкладка.
        /// </summary>
        event EventHandler ActiveWorkplaceWindowChanged;

        /// <summary>
        /// Делает активной панель навигации с заголовком caption.
        /// </summary>
        void SwitchTo(string caption, params object[] args);

        /// <summary>
        /// Открытая вкладка с ключом key или null.
        /// </summary>
        IViewContent GetOpenedContent(string key);

        /// <summary>
        /// Выбор записи классификатора в модальном окне.
        /// </summary>
        IClsManager ClsManager { get; }

        /// <summary>
        /// Представление прав пользователей и групп от панели администрирования или null, если
        /// ее нет.
        /// </summary>
        IInplaceTasksPermissionsView GetTasksPermissions();

        /// <summary>
        /// Новое встраиваемое представление протоколов от панели "Протоколы" или null, если ее нет.
        /// </summary>
        IInplaceProtocolView ProtocolsInplacer { get; }
    }
}
