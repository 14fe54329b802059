/*
 * Event arguments that carry the tab content an event concerns. The content is set once in the
 * constructor and can only be read afterwards.
 */
using System;

namespace Garvefen.FM.Client.Common.Gui
{
    /// <summary>
    /// Аргументы событий вкладки.
    /// </summary>
    public class ViewContentEventArgs : EventArgs
    {
        private readonly IViewContent content;

        public ViewContentEventArgs(IViewContent content)
        {
            this.content = content;
        }

        public IViewContent Content
        {
            get { return content; }
        }
    }
}
