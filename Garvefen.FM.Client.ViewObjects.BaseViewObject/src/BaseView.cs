using System.Windows.Forms;
using Garvefen.FM.Client.Common.Gui;

namespace Garvefen.FM.Client.ViewObjects.BaseViewObject
{
    /// <summary>
    /// Представление объекта просмотра.
    /// </summary>
    public class BaseView : UserControl
    {
        public virtual string Caption
        {
            get { return Text; }
        }

        /// <summary>
        /// Объект просмотра, которому принадлежит представление.
        /// </summary>
        public IViewContent ViewContent { get; set; }
    }
}
