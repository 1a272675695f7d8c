// Stand-in for the Visual WebGUI (Gizmox.WebGUI.Forms) controls the forms use: each is the
// System.Windows.Forms control with only the members the forms set that WinForms lacks (web theme
// names, borders drawn per side, drag flags, the grid's click event and row sizing, the Enter key event)
// and the web dialog, which opens and returns at once.
using System;
using System.Drawing;
using Swf = System.Windows.Forms;

namespace Gizmox.WebGUI.Forms
{
    public class Form : Swf.Form
    {
        /// <summary>Name of the web theme template; kept, no look of its own here.</summary>
        public string CustomTemplate { get; set; }

        /// <summary>Opens the form and returns at once, as a web dialog does; the form is disposed when it closes.</summary>
        public new Swf.DialogResult ShowDialog()
        {
            Show();
            return Swf.DialogResult.None;
        }
    }

    public class UserControl : Swf.UserControl { }

    public class Label : Swf.Label { }

    public class DateTimePicker : Swf.DateTimePicker { }

    public class Button : Swf.Button
    {
        public string CustomStyle { get; set; }
        public string CustomTemplate { get; set; }
    }

    public class Panel : Swf.Panel
    {
        public BorderColor BorderColor { get; set; }
        public BorderWidth BorderWidth { get; set; }

        protected override void OnPaint(Swf.PaintEventArgs e)
        {
            base.OnPaint(e);
            BorderWidth.Paint(e.Graphics, ClientRectangle, BorderColor, BorderWidth);
        }
    }

    public class CheckBox : Swf.CheckBox
    {
        public BorderColor BorderColor { get; set; }
        public BorderWidth BorderWidth { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public string CustomTemplate { get; set; }

        protected override void OnPaint(Swf.PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle != null) BorderWidth.Paint(e.Graphics, ClientRectangle, BorderColor, BorderWidth);
        }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : Swf.KeyEventArgs
    {
        public KeyEventArgs(Swf.Keys keyData) : base(keyData) { }
    }

    public class TextBox : Swf.TextBox
    {
        public bool AllowDrag { get; set; }
        /// <summary>Raised when Enter is pressed in the box.</summary>
        public event KeyEventHandler EnterKeyDown;

        protected override void OnKeyDown(Swf.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Swf.Keys.Enter && EnterKeyDown != null)
            {
                e.SuppressKeyPress = true;
                EnterKeyDown(this, new KeyEventArgs(e.KeyData));
            }
        }
    }

    public delegate void DataGridViewCellEventHandler(object sender, DataGridViewCellEventArgs e);

    public class DataGridViewCellEventArgs : Swf.DataGridViewCellEventArgs
    {
        public DataGridViewCellEventArgs(int columnIndex, int rowIndex) : base(columnIndex, rowIndex) { }
    }

    public class DataGridViewCellStyle : Swf.DataGridViewCellStyle { }

    public class DataGridViewRow : Swf.DataGridViewRow
    {
        public override object Clone()
        {
            var row = new DataGridViewRow();
            var copy = (Swf.DataGridViewRow)base.Clone();
            row.DefaultCellStyle = copy.DefaultCellStyle;
            row.Height = copy.Height;
            return row;
        }
    }

    public class DataGridView : Swf.DataGridView
    {
        public bool AllowDrag { get; set; }
        public bool UseInternalPaging { get; set; }
        public string CustomTemplate { get; set; }
        /// <summary>A click on a cell, with its column and row.</summary>
        public new event DataGridViewCellEventHandler CellClick;

        public DataGridView()
        {
            RowTemplate = new DataGridViewRow();
            base.CellClick += (s, e) => CellClick?.Invoke(this, new DataGridViewCellEventArgs(e.ColumnIndex, e.RowIndex));
        }

        /// <summary>Makes the row as tall as its tallest text, wrapped to its column's width.</summary>
        public new void AutoResizeRow(int rowIndex)
        {
            var row = Rows[rowIndex];
            int height = RowTemplate.Height;
            foreach (Swf.DataGridViewCell cell in row.Cells)
                if (cell.Value is string text)
                    height = Math.Max(height, Swf.TextRenderer.MeasureText(text, Font, new Size(cell.OwningColumn.Width, 0), Swf.TextFormatFlags.WordBreak).Height + 8);
            row.Height = height;
        }
    }

    public class DataGridViewColumn : Swf.DataGridViewColumn
    {
        public DataGridViewColumn(Swf.DataGridViewCell template) : base(template) { }
    }

    public class DataGridViewTextBoxColumn : DataGridViewColumn
    {
        public DataGridViewTextBoxColumn() : base(new Swf.DataGridViewTextBoxCell()) { }
    }

    public class DataGridViewCheckBoxColumn : DataGridViewColumn
    {
        public DataGridViewCheckBoxColumn() : base(new Swf.DataGridViewCheckBoxCell()) { }
    }

    /// <summary>A column of icons; its cells take the resource handles the forms put in them.</summary>
    public class DataGridViewImageColumn : DataGridViewColumn
    {
        public DataGridViewImageColumn() : base(new ImageCell()) { }

        class ImageCell : Swf.DataGridViewImageCell
        {
            public override Type ValueType { get => typeof(object); set { } }

            protected override object GetFormattedValue(object value, int rowIndex, ref Swf.DataGridViewCellStyle cellStyle,
                System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, Swf.DataGridViewDataErrorContexts context)
            {
                return (value as Common.Resources.AssemblyResourceHandle)?.Image ?? EmptyImage;
            }

            static readonly Image EmptyImage = new Bitmap(1, 1);
        }
    }
}
