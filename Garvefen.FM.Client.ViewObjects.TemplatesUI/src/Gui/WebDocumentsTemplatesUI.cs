/*
 * Defines the WEB-document templates page: a WebTemplatestUIBase fixed to
 * TemplateTypes.WebDocument, with its own caption and the same 16- and 24-pixel icons as the
 * templates navigation panel.
 */
using Garvefen.FM.ServerLibrary.TemplatesService;

namespace Garvefen.FM.Client.ViewObjects.TemplatesUI.Gui
{
    /// <summary>
    /// Подкаталог шаблонов WEB-документов.
    /// </summary>
    internal class WebDocumentsTemplatesUI : WebTemplatestUIBase
    {
        public WebDocumentsTemplatesUI(string key)
            : base(key, TemplateTypes.WebDocument)
        {
            Caption = "Шаблоны WEB-документов";
        }

        public override System.Drawing.Image TypeImage16
        {
            get { return Properties.Resources.templates_16; }
        }

        public override System.Drawing.Image TypeImage24
        {
            get { return Properties.Resources.templates_24; }
        }
    }
}
