namespace Garvefen.FM.Common
{
    /// <summary>
    /// Сетевой адаптер (Win32_NetworkAdapter) с его конфигурациями
    /// </summary>
    public struct NetworkAdapter
    {
        public int Number;
        public string Name;
        public int ID;
        public NetworkAdapterConfiguration[] networkAdapterConfiguration;
    }
}
