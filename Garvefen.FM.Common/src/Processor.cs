/*
 * Plain value holder for one processor's number, caption, manufacturer and speed.
 */
namespace Garvefen.FM.Common
{
    /// <summary>
    /// Процессор (Win32_Processor)
    /// </summary>
    public struct Processor
    {
        public int number;
        public string caption;
        public string manufacturer;
        public uint speed;
    }
}
