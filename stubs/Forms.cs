// Stand-in for the host's Windows Forms library (Scada.Forms, Scada.Forms.Forms, Scada.ComponentModel).
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Scada.Forms
{
    /// <summary>
    /// Provides user interface helpers.
    /// <para>Предоставляет вспомогательные методы интерфейса.</para>
    /// </summary>
    public static class ScadaUiUtils
    {
        /// <summary>
        /// Shows an error message.
        /// </summary>
        public static void ShowError(string format, params object[] args)
        {
            MessageBox.Show(args == null || args.Length == 0 ? format : string.Format(format, args),
                "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

namespace Scada.Forms.Forms
{
    /// <summary>
    /// Represents a dialog that edits an options object in a property grid.
    /// <para>Представляет диалог редактирования объекта опций в таблице свойств.</para>
    /// </summary>
    public class FrmOptions : Form
    {
        public FrmOptions()
        {
            Button btnOK = new() { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button btnCancel = new() { Text = "Отмена", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel pnlBottom = new() { Dock = DockStyle.Bottom, Height = 30 };
            pnlBottom.Controls.AddRange([btnOK, btnCancel]);
            Controls.AddRange([propertyGrid, pnlBottom]);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Text = "Опции";
            Size = new Size(450, 400);
            StartPosition = FormStartPosition.CenterParent;
        }

        private readonly PropertyGrid propertyGrid = new() { Dock = DockStyle.Fill };

        /// <summary>
        /// Gets or sets the edited options.
        /// </summary>
        public object Options
        {
            get => propertyGrid.SelectedObject;
            set => propertyGrid.SelectedObject = value;
        }
    }
}

namespace Scada.ComponentModel
{
    /// <summary>
    /// Converts booleans to "Да" and "Нет" and back.
    /// <para>Преобразует логические значения в "Да" и "Нет" и обратно.</para>
    /// </summary>
    public class BooleanConverter : System.ComponentModel.BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is bool b ? (b ? "Да" : "Нет") :
                base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string s && (s == "Да" || s == "Нет") ? s == "Да" : base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Converts an enumeration to the Description texts of its members and back.
    /// <para>Преобразует перечисление в тексты описаний его элементов и обратно.</para>
    /// </summary>
    public class EnumConverter(Type type) : System.ComponentModel.EnumConverter(type)
    {
        private string GetDescr(object value)
        {
            FieldInfo field = EnumType.GetField(Enum.GetName(EnumType, value) ?? "");
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? Convert.ToString(value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value != null && value.GetType() == EnumType ?
                GetDescr(value) : base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                foreach (object member in Enum.GetValues(EnumType))
                {
                    if (GetDescr(member) == s)
                        return member;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
