// Stands in for DevExpress WinForms grids (DevExpress.XtraGrid, .Columns, .Views.Base, .Views.Grid(.ViewInfo)): a grid
// view shows its control's data source in a DataGridView, sorted, grouped under collapsible group rows, with custom
// cell drawing, focus, multi-selection, a column chooser and the right-click and double-click events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    /// <summary>How a column filters: by value or by shown text.</summary>
    public enum ColumnFilterMode { Value, DisplayText }

    /// <summary>How a column sorts: by value or by shown text.</summary>
    public enum ColumnSortMode { Default, Value, DisplayText }

    /// <summary>Shows a data source through its main view.</summary>
    public class GridControl : Control, ISupportInitialize
    {
        /// <summary>Handle of the automatic filter row, which this grid never shows.</summary>
        public const int AutoFilterRowHandle = -2147483646;

        private object dataSource;
        private BaseView mainView;

        /// <summary>The grid's table.</summary>
        internal DataGridView Table { get; } = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            ReadOnly = true,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AllowUserToResizeRows = false,
            BackgroundColor = SystemColors.Window,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            BorderStyle = BorderStyle.None
        };

        /// <summary>An empty grid.</summary>
        public GridControl()
        {
            Controls.Add(Table);
        }

        /// <summary>The list shown.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                IBindingList old = dataSource as IBindingList;
                if (old != null)
                {
                    old.ListChanged -= DataSourceChanged;
                }
                dataSource = value;
                IBindingList list = dataSource as IBindingList;
                if (list != null)
                {
                    list.ListChanged += DataSourceChanged;
                }
                (mainView as GridView)?.RefreshData();
            }
        }

        /// <summary>The view that shows the data.</summary>
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (mainView != null)
                {
                    mainView.GridControl = this;
                }
            }
        }

        /// <summary>Editors used by the columns.</summary>
        public ItemList<RepositoryItem> RepositoryItems { get; } = new ItemList<RepositoryItem>();

        /// <summary>The views of the grid.</summary>
        public ItemList<BaseView> ViewCollection { get; } = new ItemList<BaseView>();

        private void DataSourceChanged(object sender, ListChangedEventArgs e)
        {
            (mainView as GridView)?.RefreshData();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            (mainView as GridView)?.RefreshData();
        }
    }

    /// <summary>A collection that adds arrays.</summary>
    public class ItemList<T> : Collection<T>
    {
        /// <summary>Adds the items.</summary>
        public void AddRange(T[] items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>Column options.</summary>
    public class OptionsColumn
    {
        /// <summary>Whether cells can be edited.</summary>
        public bool AllowEdit { get; set; } = true;

        /// <summary>Whether the header shows the caption.</summary>
        public bool ShowCaption { get; set; } = true;
    }

    /// <summary>A column bound to a field of the rows.</summary>
    public class GridColumn : Component
    {
        private int groupIndex = -1;
        private int visibleIndex = -1;

        /// <summary>Header text.</summary>
        public string Caption { get; set; }

        /// <summary>The field shown.</summary>
        public string FieldName { get; set; } = "";

        /// <summary>The column's name.</summary>
        public string Name { get; set; }

        /// <summary>Editor of the cells; a text editor's context image is drawn before the text.</summary>
        public RepositoryItem ColumnEdit { get; set; }

        /// <summary>How the column filters.</summary>
        public ColumnFilterMode FilterMode { get; set; }

        /// <summary>Position among the grouping columns; -1 when not grouped.</summary>
        public int GroupIndex
        {
            get { return groupIndex; }
            set
            {
                groupIndex = value;
                View?.RefreshData();
            }
        }

        /// <summary>Largest width.</summary>
        public int MaxWidth { get; set; }

        /// <summary>Smallest width.</summary>
        public int MinWidth { get; set; }

        /// <summary>Width.</summary>
        public int Width { get; set; } = 75;

        /// <summary>Whether the column shows.</summary>
        public bool Visible
        {
            get { return visibleIndex >= 0; }
            set
            {
                if (value != Visible)
                {
                    VisibleIndex = value ? int.MaxValue : -1;
                }
            }
        }

        /// <summary>Position among the shown columns; -1 when hidden.</summary>
        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                visibleIndex = value;
                View?.RefreshData();
            }
        }

        /// <summary>Sort direction.</summary>
        public ColumnSortOrder SortOrder { get; set; }

        /// <summary>Column options.</summary>
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        internal GridView View { get; set; }
    }

    /// <summary>A column and its sort direction.</summary>
    public class GridColumnSortInfo
    {
        /// <summary>Sorts the column in the direction.</summary>
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        internal GridColumn Column { get; }

        internal ColumnSortOrder SortOrder { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>A way of showing a grid's data.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        /// <summary>The grid shown in.</summary>
        public GridControl GridControl
        {
            get { return gridControl; }
            set
            {
                gridControl = value;
                OnGridControlChanged();
            }
        }

        /// <summary>The view's name.</summary>
        public string Name { get; set; }

        internal virtual void OnGridControlChanged()
        {
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>A cell about to be drawn; its text can be changed.</summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        internal RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        /// <summary>The cell's row.</summary>
        public int RowHandle { get; }

        /// <summary>The cell's column.</summary>
        public GridColumn Column { get; }

        /// <summary>The cell's value.</summary>
        public object CellValue { get; }

        /// <summary>The text drawn.</summary>
        public string DisplayText { get; set; }
    }

    /// <summary>Handles custom cell drawing.</summary>
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    /// <summary>The row that got the focus.</summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
        internal FocusedRowChangedEventArgs(int focusedRowHandle)
        {
            FocusedRowHandle = focusedRowHandle;
        }

        /// <summary>The row that has the focus.</summary>
        public int FocusedRowHandle { get; }
    }

    /// <summary>Handles a focus move.</summary>
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>What is at a point of a grid.</summary>
    public enum GridHitTest { None, RowCell, GroupRow, Column }

    /// <summary>What is at a point of a grid.</summary>
    public class GridHitInfo
    {
        internal GridHitInfo(GridHitTest hitTest)
        {
            HitTest = hitTest;
        }

        /// <summary>The kind of place hit.</summary>
        public GridHitTest HitTest { get; }

        /// <summary>Whether the point is on a row.</summary>
        public bool InRow { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.GroupRow; } }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>A right click on the grid, before any menu shows.</summary>
    public class PopupMenuShowingEventArgs : EventArgs
    {
        internal PopupMenuShowingEventArgs(GridHitInfo hitInfo, Point point)
        {
            HitInfo = hitInfo;
            Point = point;
        }

        /// <summary>What was clicked.</summary>
        public GridHitInfo HitInfo { get; }

        /// <summary>Where, in grid coordinates.</summary>
        public Point Point { get; }
    }

    /// <summary>Handles a right click on the grid.</summary>
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>Customization options.</summary>
    public class GridOptionsCustomization
    {
        /// <summary>Whether dragging a header off hides its column.</summary>
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    /// <summary>Menu options.</summary>
    public class GridOptionsMenu
    {
        /// <summary>Whether headers have a menu.</summary>
        public bool EnableColumnMenu { get; set; } = true;

        /// <summary>Whether the group panel has a menu.</summary>
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    /// <summary>Navigation options.</summary>
    public class GridOptionsNavigation
    {
        /// <summary>Whether a new row takes the focus.</summary>
        public bool AutoFocusNewRow { get; set; }
    }

    /// <summary>Selection options.</summary>
    public class GridOptionsSelection
    {
        private DataGridView table;

        internal GridOptionsSelection(DataGridView table)
        {
            this.table = table;
        }

        internal void Attach(DataGridView other)
        {
            other.MultiSelect = table.MultiSelect;
            table = other;
        }

        /// <summary>Whether the focused cell is highlighted apart from its row.</summary>
        public bool EnableAppearanceFocusedCell { get; set; } = true;

        /// <summary>Whether several rows can be selected.</summary>
        public bool MultiSelect
        {
            get { return table.MultiSelect; }
            set { table.MultiSelect = value; }
        }
    }

    /// <summary>View options.</summary>
    public class GridOptionsView
    {
        private DataGridView table;

        internal GridOptionsView(DataGridView table)
        {
            this.table = table;
        }

        internal void Attach(DataGridView other)
        {
            other.RowHeadersVisible = table.RowHeadersVisible;
            other.CellBorderStyle = table.CellBorderStyle;
            table = other;
        }

        /// <summary>Whether lines separate rows.</summary>
        public DefaultBoolean ShowHorizontalLines
        {
            get { return table.CellBorderStyle == DataGridViewCellBorderStyle.SingleVertical ? DefaultBoolean.False : DefaultBoolean.True; }
            set { table.CellBorderStyle = value == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleVertical : DataGridViewCellBorderStyle.Single; }
        }

        /// <summary>Whether the row indicator column shows.</summary>
        public bool ShowIndicator
        {
            get { return table.RowHeadersVisible; }
            set { table.RowHeadersVisible = value; }
        }
    }

    /// <summary>Rows and columns of the data source, sorted and grouped.</summary>
    public class GridView : BaseView
    {
        private readonly DataGridView table;
        private readonly HashSet<object> expanded = new HashSet<object>();
        private readonly List<object> rows = new List<object>();
        private PropertyDescriptorCollection properties;
        private DataGridView attached;
        private int focused = int.MinValue;
        private bool filling;

        /// <summary>A view; its table belongs to the grid control it is given.</summary>
        public GridView()
        {
            table = new DataGridView { MultiSelect = false };
            OptionsSelection = new GridOptionsSelection(table);
            OptionsView = new GridOptionsView(table);
            Columns = new GridColumnCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
        }

        /// <summary>The columns.</summary>
        public GridColumnCollection Columns { get; }

        /// <summary>Sorted columns, in order.</summary>
        public GridColumnSortInfoCollection SortInfo { get; }

        /// <summary>Images for the view.</summary>
        public ImageCollection Images { get; set; }

        /// <summary>Customization options.</summary>
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();

        /// <summary>Menu options.</summary>
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        /// <summary>Navigation options.</summary>
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();

        /// <summary>Selection options.</summary>
        public GridOptionsSelection OptionsSelection { get; }

        /// <summary>View options.</summary>
        public GridOptionsView OptionsView { get; }

        /// <summary>Raised for each data cell before it is drawn.</summary>
        public event RowCellCustomDrawEventHandler CustomDrawCell;

        /// <summary>Raised on a right click.</summary>
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        /// <summary>Raised when another row takes the focus.</summary>
        public event FocusedRowChangedEventHandler FocusedRowChanged;

        /// <summary>Raised on a double click, with the mouse arguments.</summary>
        public event EventHandler DoubleClick;

        private DataGridView Table { get { return attached ?? table; } }

        internal override void OnGridControlChanged()
        {
            DataGridView t = GridControl?.Table;
            if (t == null || t == attached)
            {
                return;
            }
            attached = t;
            OptionsSelection.Attach(t);
            OptionsView.Attach(t);
            t.CellPainting += CellPainting;
            t.CellMouseClick += CellMouseClick;
            t.MouseUp += TableMouseUp;
            t.MouseDoubleClick += (sender, e) => DoubleClick?.Invoke(this, e);
            t.ColumnHeaderMouseClick += HeaderClick;
            t.CurrentCellChanged += (sender, e) => FocusChanged();
            RefreshData();
        }

        /// <summary>Number of data rows.</summary>
        public int DataRowCount { get { return rows.Count; } }

        /// <summary>Number of rows shown, group rows included.</summary>
        public int RowCount { get { return Table.Rows.Count; } }

        /// <summary>Number of grouping columns.</summary>
        public int GroupCount { get { return Columns.Count(c => c.GroupIndex >= 0); } }

        /// <summary>Handle of the focused row: a data row's index, or a negative group row handle.</summary>
        public int FocusedRowHandle
        {
            get { return focused; }
            set
            {
                DataGridViewRow row = FindRow(value);
                GridColumn group = Columns.FirstOrDefault(c => c.GroupIndex >= 0);
                if (row == null && group != null && value >= 0 && value < rows.Count)
                {
                    // A row of a closed group opens the group.
                    expanded.Add(GetRowCellValue(value, group) ?? DBNull.Value);
                    focused = value;
                    RefreshData();
                    return;
                }
                DataGridViewCell cell = row?.Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
                if (cell != null)
                {
                    Table.CurrentCell = cell;
                }
                FocusChanged();
            }
        }

        /// <summary>The row object at the handle, or null.</summary>
        public object GetRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        /// <summary>The focused row object, or null.</summary>
        public object GetFocusedRow()
        {
            return GetRow(focused);
        }

        /// <summary>The value of the field in the row.</summary>
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            object row = GetRow(rowHandle);
            PropertyDescriptor property = fieldName == null ? null : properties?.Find(fieldName, false);
            return row == null || property == null ? null : property.GetValue(row);
        }

        /// <summary>The value of the column's field in the row.</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            return GetRowCellValue(rowHandle, column.FieldName);
        }

        /// <summary>Handles of the selected data rows.</summary>
        public int[] GetSelectedRows()
        {
            return Table.SelectedRows.Cast<DataGridViewRow>().Select(r => (int)r.Tag).Where(h => h >= 0).OrderBy(h => h).ToArray();
        }

        /// <summary>Adds the row to the selection.</summary>
        public void SelectRow(int rowHandle)
        {
            DataGridViewRow row = FindRow(rowHandle);
            if (row != null)
            {
                row.Selected = true;
            }
        }

        private DataGridViewRow FindRow(int rowHandle)
        {
            return Table.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (int)r.Tag == rowHandle);
        }

        /// <summary>Sizes the columns to their content.</summary>
        public void BestFitColumns()
        {
            // Columns fill the grid's width, each in proportion to the width its content needs.
            foreach (DataGridViewColumn column in Table.Columns)
            {
                column.FillWeight = Math.Max(1, column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true));
            }
        }

        /// <summary>What is at the point, in grid coordinates.</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            DataGridView.HitTestInfo hit = Table.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
            {
                return new GridHitInfo(GridHitTest.Column);
            }
            if (hit.RowIndex < 0)
            {
                return new GridHitInfo(GridHitTest.None);
            }
            return new GridHitInfo((int)Table.Rows[hit.RowIndex].Tag >= 0 ? GridHitTest.RowCell : GridHitTest.GroupRow);
        }

        /// <summary>Opens every group.</summary>
        public void ExpandAllGroups()
        {
            foreach (DataGridViewRow row in Table.Rows)
            {
                GroupKey key = row.Cells.Count > 0 ? row.Cells[0].Tag as GroupKey : null;
                if (key != null)
                {
                    expanded.Add(key.Value ?? DBNull.Value);
                }
            }
            RefreshData();
        }

        /// <summary>Shows a window where columns are shown or hidden.</summary>
        public void ShowCustomization()
        {
            Form form = new Form { Text = "Customization", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Size = new Size(220, 300) };
            CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (GridColumn column in Columns)
            {
                list.Items.Add(column.Caption ?? column.FieldName, column.Visible);
            }
            list.ItemCheck += (sender, e) => Columns[e.Index].Visible = e.NewValue == CheckState.Checked;
            form.Controls.Add(list);
            form.Show(GridControl?.FindForm());
        }

        /// <summary>Reads the data source again and shows it, sorted and grouped, keeping the focus.</summary>
        public void RefreshData()
        {
            DataGridView t = Table;
            if (GridControl == null || filling)
            {
                return;
            }
            filling = true;
            try
            {
                object source = GridControl.DataSource;
                IList list = source == null ? null : ListBindingHelper.GetList(source) as IList;
                properties = source == null ? null : ListBindingHelper.GetListItemProperties(source);
                rows.Clear();
                if (list != null)
                {
                    rows.AddRange(list.Cast<object>());
                }
                List<GridColumn> groups = Columns.Where(c => c.GroupIndex >= 0).OrderBy(c => c.GroupIndex).Take(1).ToList();
                List<GridColumn> sorts = groups.Concat(SortInfo.Select(s => s.Column).Where(c => c.SortOrder != ColumnSortOrder.None && !groups.Contains(c))).ToList();
                if (sorts.Count > 0)
                {
                    IOrderedEnumerable<object> order = null;
                    foreach (GridColumn column in sorts)
                    {
                        Func<object, object> key = r => SortKey(r, column);
                        bool descending = column.SortOrder == ColumnSortOrder.Descending;
                        order = order == null ? (descending ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default))
                            : (descending ? order.ThenByDescending(key, Comparer<object>.Default) : order.ThenBy(key, Comparer<object>.Default));
                    }
                    List<object> sorted = order.ToList();
                    rows.Clear();
                    rows.AddRange(sorted);
                }

                List<GridColumn> shown = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
                t.Rows.Clear();
                t.Columns.Clear();
                foreach (GridColumn column in shown)
                {
                    t.Columns.Add(new DataGridViewTextBoxColumn
                    {
                        Name = column.Name ?? column.FieldName,
                        HeaderText = column.OptionsColumn.ShowCaption ? column.Caption : "",
                        Tag = column,
                        FillWeight = column.Width,
                        MinimumWidth = Math.Max(2, column.MinWidth),
                        SortMode = DataGridViewColumnSortMode.Programmatic
                    });
                }
                if (shown.Count == 0)
                {
                    return;
                }
                GridColumn group = groups.FirstOrDefault();
                object current = new object();
                int groupHandle = 0;
                bool open = true;
                for (int i = 0; i < rows.Count; i++)
                {
                    if (group != null)
                    {
                        object value = GetRowCellValue(i, group);
                        if (i == 0 || !Equals(value, current))
                        {
                            current = value;
                            open = expanded.Contains(value ?? DBNull.Value);
                            int count = Enumerable.Range(i, rows.Count - i).TakeWhile(j => Equals(GetRowCellValue(j, group), value)).Count();
                            DataGridViewRow header = new DataGridViewRow { Tag = --groupHandle };
                            header.CreateCells(t);
                            header.Cells[0].Value = (open ? "- " : "+ ") + group.Caption + ": " + value + " (" + count + ")";
                            header.Cells[0].Tag = new GroupKey { Value = value };
                            header.DefaultCellStyle.Font = new Font(t.Font, FontStyle.Bold);
                            t.Rows.Add(header);
                        }
                    }
                    if (!open)
                    {
                        continue;
                    }
                    DataGridViewRow row = new DataGridViewRow { Tag = i };
                    row.CreateCells(t);
                    for (int c = 0; c < shown.Count; c++)
                    {
                        row.Cells[c].Value = GetRowCellValue(i, shown[c]);
                    }
                    t.Rows.Add(row);
                }
            }
            finally
            {
                filling = false;
            }
            int keep = focused;
            if (t.Rows.Count > 0)
            {
                FocusedRowHandle = FindRow(keep) != null ? keep : (int)t.Rows[0].Tag;
            }
            FocusChanged();
        }

        private object SortKey(object row, GridColumn column)
        {
            PropertyDescriptor property = properties?.Find(column.FieldName, false);
            object value = property?.GetValue(row);
            return value is IComparable ? value : value?.ToString();
        }

        private void FocusChanged()
        {
            if (filling || (Table.CurrentRow == null && Table.Rows.Count > 0))
            {
                return;
            }
            int handle = Table.CurrentRow == null ? int.MinValue : (int)Table.CurrentRow.Tag;
            if (handle != focused)
            {
                focused = handle;
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(handle));
            }
        }

        /// <summary>Draws a data cell: raises CustomDrawCell, then draws the editor's context image and the text.</summary>
        private void CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            int handle = (int)Table.Rows[e.RowIndex].Tag;
            GridColumn column = (GridColumn)Table.Columns[e.ColumnIndex].Tag;
            bool selected = e.State.HasFlag(DataGridViewElementStates.Selected);
            using (Brush back = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
            {
                e.Graphics.FillRectangle(back, e.CellBounds);
            }
            e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
            Color fore = selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
            if (handle < 0)
            {
                // A group row's text runs across the row from its first cell.
                Rectangle row = Table.GetRowDisplayRectangle(e.RowIndex, false);
                Rectangle first = Table.GetCellDisplayRectangle(0, e.RowIndex, false);
                e.Graphics.SetClip(e.CellBounds);
                TextRenderer.DrawText(e.Graphics, (string)Table.Rows[e.RowIndex].Cells[0].Value, e.CellStyle.Font,
                    Rectangle.FromLTRB(first.Left + 2, row.Top, row.Right, row.Bottom), fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                e.Graphics.ResetClip();
                e.Handled = true;
                return;
            }
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(handle, column, e.Value, e.Value?.ToString() ?? "");
            CustomDrawCell?.Invoke(this, args);
            Rectangle textBounds = e.CellBounds;
            if (column.ColumnEdit is RepositoryItemCheckEdit && e.Value is bool)
            {
                ControlPaint.DrawCheckBox(e.Graphics, textBounds.X + (textBounds.Width - 13) / 2, textBounds.Y + (textBounds.Height - 13) / 2, 13, 13,
                    (bool)e.Value ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                e.Handled = true;
                return;
            }
            Image image = (column.ColumnEdit as RepositoryItemTextEdit)?.ContextImage;
            if (image != null)
            {
                e.Graphics.DrawImage(image, textBounds.X + 2, textBounds.Y + (textBounds.Height - 16) / 2, 16, 16);
                textBounds = Rectangle.FromLTRB(textBounds.Left + 20, textBounds.Top, textBounds.Right, textBounds.Bottom);
            }
            TextRenderer.DrawText(e.Graphics, args.DisplayText, e.CellStyle.Font, textBounds, fore,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Handled = true;
        }

        /// <summary>A click on a group row opens or closes it; a click on an editable check cell toggles its value.</summary>
        private void CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0 || e.Button != MouseButtons.Left)
            {
                return;
            }
            DataGridViewRow row = Table.Rows[e.RowIndex];
            int handle = (int)row.Tag;
            GroupKey key = row.Cells[0].Tag as GroupKey;
            if (key != null)
            {
                object value = key.Value ?? DBNull.Value;
                if (!expanded.Remove(value))
                {
                    expanded.Add(value);
                }
                RefreshData();
                return;
            }
            GridColumn column = e.ColumnIndex < 0 ? null : (GridColumn)Table.Columns[e.ColumnIndex].Tag;
            PropertyDescriptor property = column == null ? null : properties?.Find(column.FieldName, false);
            if (handle >= 0 && column.ColumnEdit is RepositoryItemCheckEdit && column.OptionsColumn.AllowEdit && property != null
                && property.PropertyType == typeof(bool) && !property.IsReadOnly)
            {
                bool value = !(bool)property.GetValue(rows[handle]);
                property.SetValue(rows[handle], value);
                row.Cells[e.ColumnIndex].Value = value;
            }
        }

        /// <summary>A right click focuses the row under the mouse and raises PopupMenuShowing.</summary>
        private void TableMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            DataGridView.HitTestInfo hit = Table.HitTest(e.X, e.Y);
            if (hit.RowIndex >= 0 && !Table.Rows[hit.RowIndex].Selected)
            {
                Table.ClearSelection();
                FocusedRowHandle = (int)Table.Rows[hit.RowIndex].Tag;
                Table.Rows[hit.RowIndex].Selected = true;
            }
            PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs(CalcHitInfo(e.Location), e.Location));
        }

        /// <summary>A header click sorts by that column, turning the direction on the next click.</summary>
        private void HeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            GridColumn column = (GridColumn)Table.Columns[e.ColumnIndex].Tag;
            ColumnSortOrder order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            foreach (GridColumn other in Columns)
            {
                other.SortOrder = ColumnSortOrder.None;
            }
            SortInfo.Clear();
            SortInfo.Add(new GridColumnSortInfo(column, order));
            RefreshData();
        }

        private class GroupKey
        {
            public object Value;
        }
    }

    /// <summary>Columns of a view.</summary>
    public class GridColumnCollection : DevExpress.XtraGrid.ItemList<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = view;
        }
    }

    /// <summary>Sorted columns of a view.</summary>
    public class GridColumnSortInfoCollection : DevExpress.XtraGrid.ItemList<GridColumnSortInfo>
    {
        private readonly GridView view;

        internal GridColumnSortInfoCollection(GridView view)
        {
            this.view = view;
        }

        protected override void InsertItem(int index, GridColumnSortInfo item)
        {
            base.InsertItem(index, item);
            item.Column.SortOrder = item.SortOrder;
        }
    }
}
