using Garvefen.FM.Client.Common;

namespace Garvefen.FM.Client.Workplace.Gui
{
    /// <summary>
    /// Главное окно приложения для кода, которому оно не передано.
    /// </summary>
    public static class WorkplaceSingleton
    {
        public static IWorkplace Workplace { get; internal set; }
    }
}
