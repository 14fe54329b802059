using System;

namespace Garvefen.FM.ServerLibrary
{
    /// <summary>Фиксированный параметр файла текстового отчета.</summary>
    [Serializable]
    public struct FixedParameter
    {
        public string Caption;

        public string Value;
    }
}
