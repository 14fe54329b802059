// Part of the stand-in for the FM application server, written for this project.
using System;
using System.Xml;
using Garvefen.FM.ServerLibrary;

namespace Garvefen.FM.Server
{
    /// <summary>
    /// A kind of data of a supplier, from the scheme data file.
    /// </summary>
    internal class DataKind : IDataKind
    {
        public DataKind(XmlElement element)
        {
            SupplierCode = element.GetAttribute("SupplierCode");
            Code = element.GetAttribute("Code");
            Name = element.GetAttribute("Name");
            ParamKind = (ParamKindTypes)Enum.Parse(typeof(ParamKindTypes), element.GetAttribute("ParamKind"));
        }

        public string SupplierCode { get; private set; }

        public string Code { get; private set; }

        public string Name { get; private set; }

        public ParamKindTypes ParamKind { get; private set; }
    }
}
