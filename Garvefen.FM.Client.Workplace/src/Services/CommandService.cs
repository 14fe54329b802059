/*
 * Connects AbstractCommand objects to WinForms controls and Infragistics toolbars so that a click
 * on the control or toolbar tool calls the command's Run. The public toolbar overloads all lead
 * into one private generic method. That method creates a tool only once per command key in the
 * toolbars manager and registers a single click handler for it. It then places an instance of the
 * tool either on a toolbar or inside a popup menu.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.Workplace.Services
{
    /// <summary>
    /// Привязывает команды к элементам интерфейса: нажатие на элемент выполняет Run команды.
    /// </summary>
    public static class CommandService
    {
        /// <summary>Нажатие на элемент выполняет команду.</summary>
        public static void AttachCommandToControl(AbstractCommand command, Control control)
        {
            // Each call adds another handler, so attaching the same command to a control twice
            // makes one click run it twice.
            control.Click += delegate { command.Run(); };
        }

        /// <summary>Добавляет на тулбар кнопку команды (ключ, заголовок и картинка - из команды).</summary>
        public static ButtonTool AttachToolbarTool(AbstractCommand command, UltraToolbar toolbar)
        {
            return AttachToolbarTool<ButtonTool>(command, toolbar, null);
        }

        /// <summary>Добавляет кнопку команды в выпадающее меню parentPopupKey тулбара.</summary>
        public static ButtonTool AttachToolbarTool(AbstractCommand command, UltraToolbar toolbar, string parentPopupKey)
        {
            return AttachToolbarTool<ButtonTool>(command, toolbar, parentPopupKey);
        }

        public static T AttachToolbarTool<T>(AbstractCommand command, UltraToolbar toolbar)
            where T : ToolBase
        {
            return AttachToolbarTool<T>(command, toolbar, null);
        }

        private static T AttachToolbarTool<T>(AbstractCommand command, UltraToolbar toolbar, string parentPopupKey)
            where T : ToolBase
        {
            UltraToolbarsManager manager = toolbar.ToolbarsManager;
            T tool;
            // A tool already registered under the command's key is reused and gets no new click
            // handler, so a command shown in several places still runs once per click.
            if (manager.Tools.Exists(command.Key))
                tool = (T)manager.Tools[command.Key];
            else
            {
                // The tool type needs a public constructor taking the key string, which Activator
                // looks up at run time.
                tool = (T)System.Activator.CreateInstance(typeof(T), command.Key);
                tool.SharedProps.Caption = command.Caption;
                tool.SharedProps.ToolTipText = command.Caption;
                if (!string.IsNullOrEmpty(command.IconKey))
                    tool.SharedProps.AppearancesSmall.Appearance.Image = ResourceService.GetImage(command.IconKey);
                manager.Tools.Add(tool);
                // The handler is attached to the manager, not to the tool, so it sees every tool
                // click and filters by the command key.
                manager.ToolClick += delegate(object sender, ToolClickEventArgs e)
                {
                    if (e.Tool.Key == command.Key)
                        command.Run();
                };
            }
            // With a popup key, the tool goes into that popup menu, which must already be
            // registered in the manager as a PopupMenuTool.
            if (parentPopupKey == null)
                toolbar.Tools.AddTool(command.Key);
            else
                ((PopupMenuTool)manager.Tools[parentPopupKey]).Tools.AddTool(command.Key);
            return tool;
        }
    }
}
