using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Заголовок файла объекта многомерной базы: имя и состояние файла в хранилище (VSS).
    /// </summary>
    public class OLAPObjectHeader
    {
        public OLAPObjectHeader(string name)
        {
            Name = name;
            VSSInfo = new VSSInfo();
        }

        public string Name { get; private set; }
        public VSSInfo VSSInfo { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
