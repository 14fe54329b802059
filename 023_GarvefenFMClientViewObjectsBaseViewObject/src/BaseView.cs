using System.Windows.Forms;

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
    }
}
