namespace Garvefen.FM.ServerLibrary.TemplatesService
{
    /// <summary>
    /// Вид документа шаблона; Unknown - группа (папка) шаблонов без документа.
    /// </summary>
    public enum TemplateDocumentTypes
    {
        Unknown = 0,
        Linq = 1,
        Mdx = 2,
        Mondrian = 3,
        Word2003Document = 4,
        Word2007Document = 5,
        Word2010Document = 6,
        Excel2003Document = 7,
        Excel2007Document = 8,
        Excel2010Document = 9,
        WebDocument = 10
    }
}
