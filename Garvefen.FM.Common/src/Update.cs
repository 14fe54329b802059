namespace Garvefen.FM.Common
{
    /// <summary>
    /// Установленное исправление (Win32_QuickFixEngineering)
    /// </summary>
    public struct Update
    {
        public int number;
        public string hotFixID;
        public string fixComment;
    }
}
