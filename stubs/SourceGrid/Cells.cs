// Stand-in for the SourceGrid grid control (not served): the cells, views, controllers and
// editors the program's grids create, as plain objects the stand-in Grid shows and edits.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace SourceGrid.Cells
{
    /// <summary>
    /// One cell: a value, the editor that changes it (none: read only), how it looks and who
    /// hears of its edits.
    /// </summary>
    public class Cell
    {
        private readonly List<Controllers.ControllerBase> controllers = new List<Controllers.ControllerBase>();

        public Cell(object value)
        {
            Value = value;
            View = new Views.Cell();
        }

        public Cell(object value, Type valueType)
            : this(value)
        {
        }

        public Cell(object value, Editors.EditorBase editor)
            : this(value)
        {
            Editor = editor;
        }

        public object Value { get; set; }

        public object Tag { get; set; }

        public Views.Cell View { get; set; }

        public Editors.EditorBase Editor { get; set; }

        public IList<Controllers.ControllerBase> Controllers => controllers;

        public void AddController(Controllers.ControllerBase controller)
        {
            controllers.Add(controller);
        }

        /// <summary>
        /// The value as shown: through the editor's converter when there is one.
        /// </summary>
        public virtual string DisplayText
        {
            get
            {
                if (Value == null)
                {
                    return string.Empty;
                }
                if (Editor != null && Editor.TypeConverter != null && Editor.TypeConverter.CanConvertTo(typeof(string)))
                {
                    return Editor.TypeConverter.ConvertToString(null, CultureInfo.CurrentCulture, Value);
                }
                return Convert.ToString(Value, CultureInfo.CurrentCulture);
            }
        }

        public bool IsSelectable
        {
            get
            {
                foreach (Controllers.ControllerBase controller in controllers)
                {
                    if (controller is Controllers.Unselectable)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// A header cell: its text titles the column.
    /// </summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader(string caption)
            : base(caption, typeof(string))
        {
        }
    }
}

namespace SourceGrid.Cells.Views
{
    /// <summary>
    /// How a cell looks: background and text alignment. PrepareView runs before the cell is
    /// shown and may change them for the cell's position.
    /// </summary>
    public class Cell
    {
        public DevAge.Drawing.VisualElements.IVisualElement Background { get; set; }

        public DevAge.Drawing.ContentAlignment TextAlignment { get; set; } = DevAge.Drawing.ContentAlignment.MiddleLeft;

        protected virtual void PrepareView(CellContext context)
        {
        }

        internal void Prepare(CellContext context)
        {
            PrepareView(context);
        }
    }
}

namespace SourceGrid.Cells.Controllers
{
    /// <summary>
    /// Hears of a cell's edits.
    /// </summary>
    public class ControllerBase
    {
        public virtual void OnEditEnded(CellContext sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// Marks a cell that cannot be selected or edited.
    /// </summary>
    public class Unselectable : ControllerBase
    {
    }
}

namespace SourceGrid.Cells.Editors
{
    /// <summary>
    /// Turns typed text into a cell value of ValueType.
    /// </summary>
    public class EditorBase
    {
        public EditorBase(Type valueType)
        {
            ValueType = valueType;
        }

        public Type ValueType { get; }

        public TypeConverter TypeConverter { get; set; }

        public bool AllowStringConversion { get; set; }

        /// <summary>
        /// The value the text stands for; false when the text is not a valid value.
        /// </summary>
        public virtual bool TryParse(string text, out object value)
        {
            value = null;
            try
            {
                if (TypeConverter != null && TypeConverter.CanConvertFrom(typeof(string)))
                {
                    value = TypeConverter.ConvertFrom(null, CultureInfo.CurrentCulture, text);
                }
                else
                {
                    value = Convert.ChangeType(text, ValueType, CultureInfo.CurrentCulture);
                }
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A number editor: values are kept between Minimum and Maximum of its Control.
    /// </summary>
    public class NumericUpDown : EditorBase
    {
        public NumericUpDown(Type valueType, decimal maximum, decimal minimum, decimal increment)
            : base(valueType)
        {
            Control = new System.Windows.Forms.NumericUpDown
            {
                Maximum = maximum,
                Minimum = minimum,
                Increment = increment
            };
        }

        public System.Windows.Forms.NumericUpDown Control { get; }

        public override bool TryParse(string text, out object value)
        {
            if (!base.TryParse(text, out value))
            {
                return false;
            }
            decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            number = Math.Max(Control.Minimum, Math.Min(Control.Maximum, number));
            value = Convert.ChangeType(number, ValueType, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
