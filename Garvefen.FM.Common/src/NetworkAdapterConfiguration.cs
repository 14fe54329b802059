namespace Garvefen.FM.Common
{
    /// <summary>
    /// Конфигурация сетевого адаптера (Win32_NetworkAdapterConfiguration)
    /// </summary>
    public struct NetworkAdapterConfiguration
    {
        public string DHCPEnabled;
        public string DhcpServer;
        public IpCollection[] IPCollection;
    }
}
