namespace Garvefen.FM.Common
{
    /// <summary>
    /// IP-адрес конфигурации сетевого адаптера
    /// </summary>
    public struct IpCollection
    {
        public int Number;
        public string IP;
    }
}
