/*
 * Starts the desktop client: builds the scheme from the type name and connection string in the app
 * settings, creates the main window, adds one navigation panel for each type listed in
 * NavigationPanels, then runs the message loop. Exceptions on the UI thread are shown in an error
 * box and do not end the process.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.Workplace
{
    static class Program
    {
        /// <summary>
        /// Подключается к серверу, загружает панели модулей из настроек и открывает главное окно.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.ThreadException += Application_ThreadException;

            // Passing true makes a type name that cannot be resolved throw, so a wrong setting
            // stops startup before any window opens.
            Type schemeType = Type.GetType(ConfigurationManager.AppSettings["SchemeType"], true);
            IScheme scheme = (IScheme)Activator.CreateInstance(schemeType, ConfigurationManager.AppSettings["SchemeConnection"]);

            Gui.Workplace workplace = new Gui.Workplace(scheme, Convert.ToBoolean(ConfigurationManager.AppSettings["DeveloperMode"]));
            foreach (string typeName in ConfigurationManager.AppSettings["NavigationPanels"].Split(';'))
            {
                // Blank entries, such as those left by a trailing semicolon, are skipped.
                if (typeName.Trim().Length > 0)
                    workplace.AddNavigation((BaseNavigationCtrl)Activator.CreateInstance(Type.GetType(typeName.Trim(), true)));
            }
            Application.Run(workplace);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
