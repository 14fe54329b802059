/*
 * Shows an error message box with an OK button, the error icon and a fixed caption.
 */
using System.Windows.Forms;

namespace Garvefen.FM.Client.DWUtils
{
    /// <summary>
    /// Сообщения пользователю.
    /// </summary>
    public static class Messanger
    {
        public static void Error(string message)
        {
            MessageBox.Show(message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
