/*
 * Asks for one parameter value and turns it into the bytes for a write command. The text is
 * checked on every change, and Write is enabled only for a valid value. Clicking Write converts
 * the value and sets DialogResult to OK, which closes the dialog, so the caller reads ParamVal
 * only after OK. Dec2bytes produces two bytes, high byte first, and Hex8bytes produces eight bytes
 * from sixteen hex digits.
 */
using Scada.Forms;

namespace Scada.Comm.Drivers.DrvIgla.View.Forms
{
    /// <summary>
    /// None marks rows with no writable value, and FrmControl checks for a nonzero value before
    /// opening the dialog. The load handler treats any value other than Dec2bytes as the hex
    /// format.
    /// </summary>
    public enum ParamValType
    {
        None = 0,
        Dec2bytes = 1,
        Hex8bytes = 2
    }


    /// <summary>
    /// The form provides setting the parameter value.
    /// </summary>
    public partial class FrmParamVal : Form
    {
        private readonly string cmdName;
        private readonly ParamValType paramValType;


        /// <summary>
        /// Prevents a default instance of the <see cref="FrmParamVal"/> class from being created.
        /// </summary>
        private FrmParamVal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrmParamVal"/> class.
        /// </summary>
        public FrmParamVal(string cmdName, ParamValType paramValType)
            : this()
        {
            this.cmdName = cmdName;
            this.paramValType = paramValType;
        }

        /// <summary>
        /// Gets the parameter value.
        /// </summary>
        public byte[] ParamVal { get; set; }

        private void FrmParamVal_Load(object sender, EventArgs e)
        {
            lblCmdName.Text = cmdName.Trim();

            if (paramValType == ParamValType.Dec2bytes)
            {
                lblFormat.Text = "Целое число от 0 до 65535";
                // Five characters are enough for 65535; the range itself is checked in the text
                // handler.
                txtParamVal.MaxLength = 5;
            }
            else // paramValType == ParamValType.Hex8bytes
            {
                lblFormat.Text = "16-ричное число длиной 16 символов";
                txtParamVal.MaxLength = 16;
            }
        }

        private void txtParamVal_TextChanged(object sender, EventArgs e)
        {
            bool valueCorrect;
            string inputStr = txtParamVal.Text.Trim();

            
            if (paramValType == ParamValType.Dec2bytes)
            {
                // The trimmed text is parsed as an int and then bounded, so "70000" parses but
                // fails the upper limit and "-1" fails the lower one.
                valueCorrect = int.TryParse(inputStr, out int value) && 0 <= value && value <= 65535;
            }

            else if (paramValType == ParamValType.Hex8bytes)
            {
                // The trimmed text must have exactly sixteen characters, and each one must be a
                // hex digit in either case.
                valueCorrect = inputStr.Length == 16;
                for (int i = 0; i < 16 && valueCorrect; i++)
                {
                    char c = inputStr[i];
                    if (!('0' <= c && c <= '9' ||
                         'A' <= c && c <= 'F' ||
                         'a' <= c && c <= 'f'))
                    {
                        valueCorrect = false;
                    }
                }
            }
            else
            {
                valueCorrect = false;
            }

            btnWrite.Enabled = valueCorrect;
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            try
            {
                string paramVal = txtParamVal.Text.Trim();
                if (paramValType == ParamValType.Dec2bytes)
                {
                    // This only runs when the button is enabled, which means the text passed the
                    // same range check.
                    ushort value = ushort.Parse(paramVal);

                    ParamVal = new byte[2];
                    // High byte first: 1000 gives 1000 / 256 = 3 and 1000 % 256 = 232.
                    ParamVal[0] = (byte)(value / 256);
                    ParamVal[1] = (byte)(value % 256);
                    DialogResult = DialogResult.OK;
                }
                else if (paramValType == ParamValType.Hex8bytes)
                {
                    ParamVal = new byte[8];
                    for (int i = 0, j = 0; i < 8; i++, j += 2)
                    {
                        // Two characters per byte: "0A1B…" gives 0x0A, 0x1B, and so on.
                        ParamVal[i] = byte.Parse(paramVal.Substring(j, 2), System.Globalization.NumberStyles.HexNumber);
                    }
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                // On a conversion failure DialogResult stays unset, so the dialog stays open with
                // the entered text.
                ScadaUiUtils.ShowError("Ошибка преобразования значения параметра в массив байт:{0}{1}", Environment.NewLine, ex.Message);
            }
        }


    }
}
