// Stand-in for the Visual WebGUI (Gizmox.WebGUI.Forms) value types the forms use, built on
// System.Windows.Forms: each enum here is a class whose values convert to the WinForms enum, so the
// WinForms controls' own properties take them.
using System.Drawing;
using Swf = System.Windows.Forms;

namespace Gizmox.WebGUI.Forms
{
    /// <summary>A Visual WebGUI enum value that stands for one WinForms enum value.</summary>
    public class EnumValue<T>
    {
        public readonly T Value;
        protected EnumValue(T value) { Value = value; }
        /// <summary>
        /// Converting a null value throws NullReferenceException. A property of these class types
        /// can be null, unlike the library's enum values.
        /// </summary>
        public static implicit operator T(EnumValue<T> v) => v.Value;
    }

    /// <summary>
    /// Only Fill, Top and Left exist here. The library's DockStyle, like WinForms', also has None,
    /// Bottom and Right.
    /// </summary>
    public sealed class DockStyle : EnumValue<Swf.DockStyle>
    {
        DockStyle(Swf.DockStyle v) : base(v) { }
        public static readonly DockStyle Fill = new DockStyle(Swf.DockStyle.Fill), Top = new DockStyle(Swf.DockStyle.Top), Left = new DockStyle(Swf.DockStyle.Left);
    }

    public sealed class AnchorStyles : EnumValue<Swf.AnchorStyles>
    {
        AnchorStyles(Swf.AnchorStyles v) : base(v) { }
        public static readonly AnchorStyles Top = new AnchorStyles(Swf.AnchorStyles.Top), Bottom = new AnchorStyles(Swf.AnchorStyles.Bottom),
            Left = new AnchorStyles(Swf.AnchorStyles.Left), Right = new AnchorStyles(Swf.AnchorStyles.Right);
        /// <summary>
        /// Each combination is a new object, and these classes use reference equality. So (Top |
        /// Left) == (Top | Left) is false here, where the library's flag values compare equal.
        /// </summary>
        public static AnchorStyles operator |(AnchorStyles a, AnchorStyles b) => new AnchorStyles(a.Value | b.Value);
    }

    public sealed class FlatStyle : EnumValue<Swf.FlatStyle>
    {
        FlatStyle(Swf.FlatStyle v) : base(v) { }
        public static readonly FlatStyle Flat = new FlatStyle(Swf.FlatStyle.Flat);
    }

    public sealed class FormBorderStyle : EnumValue<Swf.FormBorderStyle>
    {
        FormBorderStyle(Swf.FormBorderStyle v) : base(v) { }
        public static readonly FormBorderStyle Sizable = new FormBorderStyle(Swf.FormBorderStyle.Sizable);
    }

    public sealed class DateTimePickerFormat : EnumValue<Swf.DateTimePickerFormat>
    {
        DateTimePickerFormat(Swf.DateTimePickerFormat v) : base(v) { }
        public static readonly DateTimePickerFormat Short = new DateTimePickerFormat(Swf.DateTimePickerFormat.Short);
    }

    public sealed class DataGridViewContentAlignment : EnumValue<Swf.DataGridViewContentAlignment>
    {
        DataGridViewContentAlignment(Swf.DataGridViewContentAlignment v) : base(v) { }
        public static readonly DataGridViewContentAlignment MiddleCenter = new DataGridViewContentAlignment(Swf.DataGridViewContentAlignment.MiddleCenter);
    }

    public sealed class DataGridViewColumnHeadersHeightSizeMode : EnumValue<Swf.DataGridViewColumnHeadersHeightSizeMode>
    {
        DataGridViewColumnHeadersHeightSizeMode(Swf.DataGridViewColumnHeadersHeightSizeMode v) : base(v) { }
        public static readonly DataGridViewColumnHeadersHeightSizeMode AutoSize = new DataGridViewColumnHeadersHeightSizeMode(Swf.DataGridViewColumnHeadersHeightSizeMode.AutoSize);
    }

    public sealed class DataGridViewAutoSizeColumnMode : EnumValue<Swf.DataGridViewAutoSizeColumnMode>
    {
        DataGridViewAutoSizeColumnMode(Swf.DataGridViewAutoSizeColumnMode v) : base(v) { }
        public static readonly DataGridViewAutoSizeColumnMode Fill = new DataGridViewAutoSizeColumnMode(Swf.DataGridViewAutoSizeColumnMode.Fill);
    }

    public sealed class DataGridViewSelectionMode : EnumValue<Swf.DataGridViewSelectionMode>
    {
        DataGridViewSelectionMode(Swf.DataGridViewSelectionMode v) : base(v) { }
        public static readonly DataGridViewSelectionMode FullRowSelect = new DataGridViewSelectionMode(Swf.DataGridViewSelectionMode.FullRowSelect);
    }

    public sealed class DataGridViewTriState : EnumValue<Swf.DataGridViewTriState>
    {
        DataGridViewTriState(Swf.DataGridViewTriState v) : base(v) { }
        public static readonly DataGridViewTriState True = new DataGridViewTriState(Swf.DataGridViewTriState.True);
    }

    /// <summary>Border kinds; Solid is drawn as a single line.</summary>
    public sealed class BorderStyle : EnumValue<Swf.BorderStyle>
    {
        BorderStyle(Swf.BorderStyle v) : base(v) { }
        public static readonly BorderStyle Solid = new BorderStyle(Swf.BorderStyle.FixedSingle), FixedSingle = Solid;
    }

    public static class Cursors
    {
        public static Swf.Cursor Hand => Swf.Cursors.Hand;
    }

    /// <summary>
    /// Unlike the library's Padding, this one exposes no sides or All. It only converts to the
    /// WinForms Padding.
    /// </summary>
    public struct Padding
    {
        readonly Swf.Padding value;
        public Padding(int left, int top, int right, int bottom) { value = new Swf.Padding(left, top, right, bottom); }
        public static implicit operator Swf.Padding(Padding p) => p.value;
    }

    public class BorderColor
    {
        public Color Color { get; }
        public BorderColor(Color color) { Color = color; }
    }

    /// <summary>Border widths of the four sides, in pixels.</summary>
    public class BorderWidth
    {
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public BorderWidth(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }

        /// <summary>Draws the widths given on the sides of a control's client area.</summary>
        internal static void Paint(Graphics g, Rectangle r, BorderColor color, BorderWidth width)
        {
            if (color == null || width == null) return;
            using (var b = new SolidBrush(color.Color))
            {
                g.FillRectangle(b, 0, 0, width.Left, r.Height);
                g.FillRectangle(b, 0, 0, r.Width, width.Top);
                g.FillRectangle(b, r.Width - width.Right, 0, width.Right, r.Height);
                g.FillRectangle(b, 0, r.Height - width.Bottom, r.Width, width.Bottom);
            }
        }
    }
}
