// Stand-in for the Infragistics UltraTextEditor control, written for this project.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// A text box; each editor button of ButtonsRight is a button docked at its right edge whose
    /// click raises EditorButtonClick.
    /// </summary>
    public class UltraTextEditor : TextBox, System.ComponentModel.ISupportInitialize
    {
        public UltraTextEditor()
        {
            ButtonsRight = new EditorButtonsCollection(this);
        }

        public EditorButtonsCollection ButtonsRight { get; private set; }

        /// <summary>Kept only: the editor takes its settings at once.</summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Its BackColor is the editor's.</summary>
        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value;
                if (value != null && !value.BackColor.IsEmpty)
                    BackColor = value.BackColor;
            }
        }

        private Appearance appearance;

        public event EditorButtonEventHandler EditorButtonClick;

        internal void OnEditorButtonClick(EditorButton button)
        {
            if (EditorButtonClick != null)
                EditorButtonClick(this, new EditorButtonEventArgs(button));
        }
    }

    public class EditorButton
    {
        public string Key { get; set; }

        public string Text { get; set; }

        public Appearance Appearance { get; set; }
    }

    public class EditorButtonsCollection : Collection<EditorButton>
    {
        private readonly UltraTextEditor editor;

        internal EditorButtonsCollection(UltraTextEditor editor)
        {
            this.editor = editor;
        }

        protected override void InsertItem(int index, EditorButton item)
        {
            base.InsertItem(index, item);
            // In this stub the button is built once from the EditorButton's Text. Changing that
            // Text or Appearance later, or removing the EditorButton from ButtonsRight, leaves the
            // shown button as it is. Infragistics redraws the editor in those cases.
            Button button = new Button { Text = item.Text, Dock = DockStyle.Right, Width = 24, Cursor = Cursors.Default };
            button.Click += delegate { editor.OnEditorButtonClick(item); };
            editor.Controls.Add(button);
        }
    }

    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; private set; }
    }

    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);
}
