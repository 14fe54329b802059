/*
 * Shows a list of objects in a ListBox, narrows it by text typed into a filter box, and keeps an
 * info line with counts of all, visible, hidden and selected items. The full list is kept in
 * allNames, and an optional chosen set restricts it; the intersection is cached in allAndChosen
 * until the list or the chosen set changes. Every refresh takes its names from GetNamesToProcess,
 * filters them in textBoxFilter_TextChanged or loads them unfiltered, and ends in
 * ResetListBoxItems, which reloads the ListBox and the counts. The public Init must be called
 * first, because it wires the caller's selection handler, the custom filter button and the item
 * drawing. ByNameComparer orders items by their ToString text, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.OLAPResources;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// RefreshItems stores the caller's list itself, not a copy, so AddItem, RemoveItems and the
    /// sort in UpdateList change that same list object.
    /// </summary>
    public class ctrlFiltratedList : UserControl
    {
        public delegate void ItemsCollectionChangedEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Every item the control knows about, whether or not it is currently visible.
        /// </summary>
        private List<Object> allNames = new List<Object>();
        /// <summary>
        /// A null or empty chosen list means no restriction; otherwise only items of allNames that
        /// are also in this list are offered.
        /// </summary>
        private List<Object> chosenNames = new List<object>();

        /// <summary>
        /// Used by UpdateList to sort allNames in place.
        /// </summary>
        private ByNameComparer byNameComparer = new ByNameComparer();

        private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.ListBox listBoxItems;
        private System.Windows.Forms.TextBox textBoxInfo;
        private Infragistics.Win.Misc.UltraLabel lbCaption;
        public System.Windows.Forms.TextBox textBoxFilter;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripButton toolStripBtnClearFilter;
        private System.Windows.Forms.ToolStripButton toolStripBtnInvertSelection;
        private System.Windows.Forms.ToolStripButton toolStripBtnCustomFilter;

        //Инициализация контрола
        public ctrlFiltratedList()
        {
            InitializeComponent();

            // These images replace the ones InitializeComponent loads from resources, so they must
            // be set after it runs.
            toolStripBtnClearFilter.Image = Garvefen.FM.Client.OLAPResources.Utils.GetResourceImage16("Error");
            toolStripBtnInvertSelection.Image = Garvefen.FM.Client.OLAPResources.Utils.GetResourceImage16("Warning");
            toolStripBtnCustomFilter.Image = Garvefen.FM.Client.OLAPResources.Utils.GetResourceImage16("Ok");
        }

        /// <summary>
        /// Clearing a non-empty filter raises TextChanged, which already reloads the list; the
        /// reload after it loads the unfiltered names in any case, and the direct handler call
        /// refreshes the counts and notifies the caller even when no selection change happened.
        /// </summary>
        private void Init()
        {
            // сброс фильтра.
            textBoxFilter.Clear();
            // загружаем имена.
            ResetListBoxItems(GetNamesToProcess());
            // отображаем кол-во загруженных.
            listBoxItems_SelectedValueChanged(listBoxItems, EventArgs.Empty);
        }

        /// <summary>
        /// Not attached to the ListBox; listBoxItems_SelectedValueChanged calls it after updating
        /// the counts.
        /// </summary>
        protected EventHandler valueChangedUserHandler;

        /// <summary>
        /// Each call adds another Click handler to the custom button and another DrawItem handler,
        /// without removing the ones from earlier calls, so calling it twice makes both sets run.
        /// </summary>
        public void Init(
            List<Object> items, string caption,
            CustomBtnParams btnParams,
            EventHandler _valueChangedUserHandler,
            DrawItemEventHandler drawItemHandler)
        {
            valueChangedUserHandler = _valueChangedUserHandler;
            lbCaption.Text = caption;

            RefreshItems(items);

            if (btnParams != null)
            {
                toolStripBtnCustomFilter.Enabled = btnParams.Enabled;
                // The delegate is wrapped in an EventHandler, so CustomFilterCheckedChangeDelegate
                // must have the (object, EventArgs) shape.
                toolStripBtnCustomFilter.Click += new EventHandler(btnParams.ClickDelegate);
            }
            else
            {
                toolStripBtnCustomFilter.Enabled = false;
            }

            if (drawItemHandler != null)
            {
                listBoxItems.DrawItem += drawItemHandler;
            }
            else
            {
                // The ListBox is owner-drawn, so without some DrawItem handler its items would
                // show no text.
                listBoxItems.DrawItem += new DrawItemEventHandler(listBoxItems_DrawItem);
            }
        }

        private ItemsCollectionChangedEventHandler _ItemsCollectionChanged;
        public event ItemsCollectionChangedEventHandler ItemsCollectionChanged
        {
            add { _ItemsCollectionChanged += value; }
            remove { _ItemsCollectionChanged -= value; }
        }
        /// <summary>
        /// Raised only from UpdateList, after the list has been changed, sorted and redrawn.
        /// </summary>
        protected virtual void OnItemsCollectionChanged(EventArgs e)
        {
            if (_ItemsCollectionChanged != null)
            {
                _ItemsCollectionChanged(this, e);
            }
        }

        // заполняет ListBox предметами
        public void RefreshItems(List<Object> items)
        {
            // A null argument empties whatever list the control already holds, instead of
            // replacing it.
            if (items == null)
            {
                allNames.Clear();
            }
            else
            {
                allNames = items;
            }

            // The cached intersection was built from the old list, so it must be rebuilt.
            allAndChosen = null;
            Init();
        }

        public void SetChosenItems(List<Object> items)
        {
            this.chosenNames = items;
            this.allAndChosen = null;
            // Reapplies the current filter text to the new subset; the handler ignores its
            // EventArgs, so null is fine.
            this.textBoxFilter_TextChanged(this.textBoxFilter, null);
        }

        public List<Object> Items
        {
            get
            {
                return allNames;
            }
        }
        // обращается к своему полю по имени
        public Object GetByName(String name)
        {
            // Linear search over all items, visible or not, comparing ToString text without regard
            // to case; the first match wins and null is returned when none match.
            for (int i = 0; i < Items.Count; i++)
            {
                if (String.Equals(Items[i].ToString(), name,
                    StringComparison.OrdinalIgnoreCase))
                {
                    return Items[i];
                }
            }

            return null;
        }

        // Меняет текст в строке информации
        private void SetInfo(int all, int visible, int hidden, int selected)
        {
            textBoxInfo.Text = String.Format("Всего: {0}, видимых: {1}, скрытых: {2}, выделенных: {3}", all, visible, hidden, selected);
        }
        private void SetInfo()
        {
            // Hidden is all minus visible, so items outside the chosen set count as hidden too: 10
            // items with 3 shown gives "Всего: 10, видимых: 3, скрытых: 7".
            SetInfo(allNames.Count, listBoxItems.Items.Count, allNames.Count - listBoxItems.Items.Count, listBoxItems.SelectedItems.Count);
        }

        // Очистить фильтр (нажатие на кнопку "очистить фильтр")
        private void btnClearFilter_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(textBoxFilter.Text))
            {
                Init();
            }
        }

        // отобразить заданные имена и выделить первое из них
        private void ResetListBoxItems(List<Object> names)
        {
            // A null list leaves both the ListBox and the info line unchanged.
            if (names != null)
            {
                // BeginUpdate stops repainting during the reload, and the finally block makes sure
                // EndUpdate still runs if adding the items throws.
                listBoxItems.BeginUpdate();
                try
                {
                    listBoxItems.Items.Clear();
                    listBoxItems.Items.AddRange(names.ToArray());

                }
                finally
                {
                    listBoxItems.EndUpdate();
                }


                // Selecting the first item raises SelectedValueChanged, so the caller's handler
                // runs on every reload that has items.
                if (listBoxItems.Items.Count > 0) listBoxItems.SelectedIndex = 0;

                // отображаем колличество элементов
                SetInfo();
            }
        }

        private List<Object> allAndChosen = null;

        /// <summary>
        /// With no chosen set the live allNames list is returned, so callers that remove entries
        /// must copy it first. Membership uses Contains, that is Equals; for example, allNames [A,
        /// B, C] with chosen [C, A] yields [A, C].
        /// </summary>
        private List<Object> GetNamesToProcess()
        {
            if (this.chosenNames == null || this.chosenNames.Count == 0)
            {
                return this.allNames;
            }

            // The intersection keeps the order of allNames and is built once. Later calls reuse it
            // until it is set to null.
            if (this.allAndChosen == null)
            {
                this.allAndChosen = new List<object>();
                for (int i = 0; i < this.allNames.Count; i++)
                {
                    if (this.chosenNames.Contains(this.allNames[i]))
                    {
                        this.allAndChosen.Add(allNames[i]);
                    }
                }
            }

            return this.allAndChosen;
        }

        //Запускает поиск (на каждое изменение текста в фильтре)
        private void textBoxFilter_TextChanged(object sender, EventArgs e)
        {
            // A copy, so removing non-matching names never touches allNames or the cached subset.
            List<Object> lsOfName = new List<Object>(GetNamesToProcess());

            // Пробгег по списку имен для удаления из него несоответствующих фильтру
            if (lsOfName != null && lsOfName.Count > 0)
            {
                if (textBoxFilter.Text != String.Empty)
                {
                    int i = 0;

                    // A leading "*" means "contains the rest", otherwise "starts with", both
                    // ignoring case: "*cube" keeps "SalesCube" and "Cube2", while "cube" keeps
                    // only "Cube2". A lone "*" leaves an empty search text, which IndexOf finds at
                    // 0, so everything is kept.
                    if (textBoxFilter.Text.StartsWith("*", StringComparison.OrdinalIgnoreCase))
                    {
                        while (i < lsOfName.Count)
                            if (lsOfName[i].ToString().IndexOf(textBoxFilter.Text.Substring(1), StringComparison.OrdinalIgnoreCase) < 0)
                                lsOfName.Remove(lsOfName[i]);
                            else i++;
                    }
                    else
                        while (i < lsOfName.Count)
                            if (!lsOfName[i].ToString().StartsWith(textBoxFilter.Text, StringComparison.OrdinalIgnoreCase))
                                lsOfName.Remove(lsOfName[i]);
                            else i++;
                }

                // отображаем отфильтровнный список
                ResetListBoxItems(lsOfName);
            }
        }

        /// <summary>
        /// Called after items are added or removed: the list is reloaded, allNames is sorted in
        /// place, the filter is reapplied, and then ItemsCollectionChanged is raised.
        /// </summary>
        public void UpdateList()
        {
            // The cached subset is dropped here and rebuilt on the next call, because items were
            // just added or removed. It is also dropped when the list or the chosen set is
            // replaced.
            allAndChosen = null;
            ResetListBoxItems(GetNamesToProcess());

            allNames.Sort(this.byNameComparer);
            //отображаем кол-во загруженных.
            textBoxFilter_TextChanged(listBoxItems, null);

            OnItemsCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Passing false lets a caller add several items and then call UpdateList once.
        /// </summary>
        public void AddItem(object item, bool updateList)
        {
            allNames.Add(item);
            if (updateList)
            {
                UpdateList();
            }
        }
        /// <summary>
        /// Items are appended as they are, with no check for duplicates already in the list.
        /// </summary>
        public void AddItems(ListBox.ObjectCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                allNames.Add(items[i]);
            }

            UpdateList();
        }
        public void AddItems(ListBox.SelectedObjectCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                allNames.Add(items[i]);
            }

            UpdateList();
        }

        /// <summary>
        /// List.Remove drops only the first item equal to each argument, and arguments not in the
        /// list are ignored.
        /// </summary>
        public void RemoveItems(List<Object> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                allNames.Remove(items[i]);
            }

            UpdateList();
        }
        public void RemoveItems(ListBox.ObjectCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                allNames.Remove(items[i]);
            }

            UpdateList();
        }
        public void RemoveItems(ListBox.SelectedObjectCollection items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                allNames.Remove(items[i]);
            }

            UpdateList();
        }

        /// <summary>
        /// The same list object as Items; it is in sorted order only as of the last UpdateList.
        /// </summary>
        public List<Object> SortedItems
        {
            get
            {
                return allNames;
            }
        }

        // Обратить выделение
        private void btnInvertSelection_Click(object sender, EventArgs e)
        {
            // With nothing selected the button does nothing.
            if (listBoxItems.SelectedItems.Count > 0)
            {
                listBoxItems.BeginUpdate();

                //*** Важно расцепить обработчик на время обработки этого обработчика
                //иначе на каждый выделяемый элемент вызывается событие изменения выделения
                if (valueChangedUserHandler != null)
                {
                    listBoxItems.SelectedValueChanged -= valueChangedUserHandler;
                }
                // A new delegate instance still removes the existing subscription, because
                // delegate removal matches on target and method.
                listBoxItems.SelectedValueChanged -= new EventHandler(listBoxItems_SelectedValueChanged);
                try
                {
                    int topIndex = listBoxItems.TopIndex; //top index will reset after changing selection
                    for (int i = 0; i < listBoxItems.Items.Count; i++)
                    {
                        // Toggles every item: with 5 items and items 0 and 3 selected, items 1, 2
                        // and 4 end up selected.
                        listBoxItems.SetSelected(i, !listBoxItems.GetSelected(i));
                    }
                    listBoxItems.TopIndex = topIndex;
                }
                finally
                {
                    // The handler is reattached and then called once, so the counts and the
                    // caller's handler are updated once for the whole inversion instead of once
                    // per item.
                    listBoxItems.SelectedValueChanged += new EventHandler(listBoxItems_SelectedValueChanged);
                    listBoxItems_SelectedValueChanged(listBoxItems, null);
                    listBoxItems.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Called with null or EventArgs.Empty when invoked from code rather than by the ListBox.
        /// </summary>
        private void listBoxItems_SelectedValueChanged(object sender, EventArgs e)
        {
            //отображаем кол-во загруженных.
            SetInfo();

            if (valueChangedUserHandler != null)
            {
                valueChangedUserHandler(sender, e);
            }
        }

        public Object SelectedItem
        {
            get
            {
                return listBoxItems.SelectedItem;
            }
        }
        public ListBox.SelectedObjectCollection SelectedItems
        {
            get
            {
                return listBoxItems.SelectedItems;
            }
        }

        private void textBoxFilter_Enter(object sender, EventArgs e)
        {
            // Switches the application's input language to Russian when the filter box gets focus;
            // nothing here switches it back.
            Application.CurrentInputLanguage = InputLanguage.FromCulture(new System.Globalization.CultureInfo("ru-ru", true));
        }

        private Brush GetDefaultTextColor(DrawItemEventArgs e)
        {
            // Selected rows get the highlight text brush to contrast with the highlight background
            // drawn by DrawBackground.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                return SystemBrushes.HighlightText;
            }

            return SystemBrushes.WindowText;
        }

        private void listBoxItems_DrawItem(object sender, DrawItemEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // The ListBox can ask to draw index -1, for example when it is empty, so that case is
            // skipped.
            if ((listBox == null) || (e.Index < 0))
            {
                return;
            }

            Object item = listBox.Items[e.Index];

            e.DrawBackground();
            Brush brush = GetDefaultTextColor(e);
            string text = listBox.Items[e.Index].ToString();

            OLAPStructures.OLAPObjectHeader header = item as OLAPStructures.OLAPObjectHeader;
            if (header != null)
            {

                // New files are drawn in gray; otherwise a checked-in file is drawn in red with
                // VSSCheckUser appended, as "Name, (user)", a checked-out file in dark orange, and
                // any other state keeps the default brush.
                if (header.VSSInfo.NewFile)
                {
                    brush = SystemBrushes.GrayText;
                }
                else
                {
                    switch (header.VSSInfo.VSSState)
                    {
                        case ServerLibrary.VSSFileStatus.FileCheckedIn:
                            text = String.Format("{0}, ({1})", text, header.VSSInfo.VSSCheckUser);
                            brush = Brushes.Red;
                            break;
                        case ServerLibrary.VSSFileStatus.FileCheckedOut:
                            brush = Brushes.DarkOrange;
                            break;
                        default:
                            break;
                    }
                }
            }
            e.Graphics.DrawString(text, e.Font, brush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        public string Caption
        {
            get
            {
                return lbCaption.Text;
            }
            set
            {
                lbCaption.Text = value;
            }
        }

        // обработчик кликов мыши по списку
        private void listBoxItems_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                OLAPStructures.OLAPObjectHeader fileHeader = this.SelectedItem as OLAPStructures.OLAPObjectHeader;
                if (fileHeader == null)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ListBox is owner-drawn with fixed-height items and extended multi-selection, which
        /// the drawing and inversion code rely on. Handlers for selection, filter text, focus and
        /// two buttons are wired here; the custom filter button's Click is wired only in Init.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctrlFiltratedList));
            this.listBoxItems = new System.Windows.Forms.ListBox();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.lbCaption = new Infragistics.Win.Misc.UltraLabel();
            this.textBoxFilter = new System.Windows.Forms.TextBox();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnCustomFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnInvertSelection = new System.Windows.Forms.ToolStripButton();
            this.toolStripBtnClearFilter = new System.Windows.Forms.ToolStripButton();
            this.toolStripMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxItems
            // 
            this.listBoxItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxItems.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxItems.FormattingEnabled = true;
            this.listBoxItems.HorizontalScrollbar = true;
            this.listBoxItems.IntegralHeight = false;
            this.listBoxItems.Location = new System.Drawing.Point(0, 71);
            this.listBoxItems.Margin = new System.Windows.Forms.Padding(2, 2, 2, 0);
            this.listBoxItems.Name = "listBoxItems";
            this.listBoxItems.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxItems.Size = new System.Drawing.Size(262, 303);
            this.listBoxItems.TabIndex = 12;
            this.listBoxItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxItems_MouseDown);
            this.listBoxItems.SelectedValueChanged += new System.EventHandler(this.listBoxItems_SelectedValueChanged);
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxInfo.Enabled = false;
            this.textBoxInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBoxInfo.Location = new System.Drawing.Point(0, 23);
            this.textBoxInfo.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.Size = new System.Drawing.Size(262, 19);
            this.textBoxInfo.TabIndex = 11;
            this.textBoxInfo.Text = "Всего: 0, Видимых: 0, Скрытых: 0";
            // 
            // lbCaption
            // 
            this.lbCaption.AutoSize = true;
            this.lbCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbCaption.Location = new System.Drawing.Point(0, 3);
            this.lbCaption.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(76, 17);
            this.lbCaption.TabIndex = 10;
            this.lbCaption.Text = "Заголовок";
            // 
            // textBoxFilter
            // 
            this.textBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxFilter.Location = new System.Drawing.Point(0, 49);
            this.textBoxFilter.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxFilter.Name = "textBoxFilter";
            this.textBoxFilter.Size = new System.Drawing.Size(190, 20);
            this.textBoxFilter.TabIndex = 9;
            this.textBoxFilter.Text = "Введите сюда текст фильтра";
            this.textBoxFilter.Enter += new System.EventHandler(this.textBoxFilter_Enter);
            this.textBoxFilter.TextChanged += new System.EventHandler(this.textBoxFilter_TextChanged);
            // 
            // toolStripMain
            // 
            this.toolStripMain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStripMain.BackColor = System.Drawing.Color.Transparent;
            this.toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnCustomFilter,
            this.toolStripBtnInvertSelection,
            this.toolStripBtnClearFilter});
            this.toolStripMain.Location = new System.Drawing.Point(190, 45);
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripMain.Size = new System.Drawing.Size(72, 25);
            this.toolStripMain.TabIndex = 18;
            this.toolStripMain.Text = "toolStrip1";
            // 
            // toolStripBtnCustomFilter
            // 
            this.toolStripBtnCustomFilter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripBtnCustomFilter.CheckOnClick = true;
            this.toolStripBtnCustomFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnCustomFilter.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnCustomFilter.Image")));
            this.toolStripBtnCustomFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnCustomFilter.Name = "toolStripBtnCustomFilter";
            this.toolStripBtnCustomFilter.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnCustomFilter.Text = "Пользовательский фильтр";
            // 
            // toolStripBtnInvertSelection
            // 
            this.toolStripBtnInvertSelection.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripBtnInvertSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnInvertSelection.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnInvertSelection.Image")));
            this.toolStripBtnInvertSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnInvertSelection.Name = "toolStripBtnInvertSelection";
            this.toolStripBtnInvertSelection.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnInvertSelection.Text = "Обратить выделение";
            this.toolStripBtnInvertSelection.Click += new System.EventHandler(this.btnInvertSelection_Click);
            // 
            // toolStripBtnClearFilter
            // 
            this.toolStripBtnClearFilter.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripBtnClearFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripBtnClearFilter.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnClearFilter.Image")));
            this.toolStripBtnClearFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnClearFilter.Name = "toolStripBtnClearFilter";
            this.toolStripBtnClearFilter.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnClearFilter.Text = "Очистить фильтр";
            this.toolStripBtnClearFilter.Click += new System.EventHandler(this.btnClearFilter_Click);
            // 
            // ctrlFiltratedList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.listBoxItems);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.textBoxFilter);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ctrlFiltratedList";
            this.Size = new System.Drawing.Size(262, 374);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Tells Init whether the custom filter button is enabled and which delegate handles its
    /// clicks.
    /// </summary>
    public class CustomBtnParams
    {
        public CustomBtnParams(
            string _text,
            CustomFilterCheckedChangeDelegate _clickDelegate)
        {
            this.Enabled = true;
            this.Text = _text;
            this.ClickDelegate = _clickDelegate;
        }
        public CustomFilterCheckedChangeDelegate ClickDelegate;
        public bool Enabled = true;
        public string Text = "Пользовательский фильтр";
    }
    /// <summary>
    /// Nulls sort first and equal nulls compare as 0; otherwise the ToString texts are compared
    /// ordinally, ignoring case. So "apple" sorts before "Banana", whereas a case-sensitive ordinal
    /// compare would put "Banana" first because 'B' is 66 and 'a' is 97.
    /// </summary>
    public class ByNameComparer : IComparer<Object>
    {
        public int Compare(Object x, Object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null && y != null)
            {
                return -1;
            }
            if (x != null && y == null)
            {
                return 1;
            }

            return String.Compare(x.ToString(), y.ToString(),
                   StringComparison.OrdinalIgnoreCase);

        }
    }
}
