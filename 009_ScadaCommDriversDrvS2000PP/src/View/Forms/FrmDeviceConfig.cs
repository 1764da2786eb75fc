using Scada.Comm.Drivers.DrvS2000PP.Config;
using Scada.Comm.Lang;
using Scada.Forms;

namespace Scada.Comm.Drivers.DrvS2000PP.View.Forms;

/// <summary>
/// Represents a form for editing the device configuration.
/// <para>Представляет форму для редактирования конфигурации устройства.</para>
/// </summary>
public partial class FrmDeviceConfig : Form
{
    private readonly AppDirs appDirs;            // the application directories
    private readonly int deviceNum;              // the device number
    private readonly ConverterDeviceConfig config; // the device configuration
    private bool modified;                       // the modified flag


    /// <summary>
    /// Prevents a default instance of the <see cref="FrmDeviceConfig"/> class from being created.
    /// </summary>
    private FrmDeviceConfig()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FrmDeviceConfig"/> class.
    /// </summary>
    /// <param name="appDirs">Application directories.</param>
    /// <param name="deviceNum">Device number.</param>
    public FrmDeviceConfig(AppDirs appDirs, int deviceNum)
        : this()
    {
        this.appDirs = appDirs ?? throw new ArgumentNullException(nameof(appDirs));
        this.deviceNum = deviceNum;
        config = new ConverterDeviceConfig();
        modified = false;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the configuration was modified.
    /// </summary>
    private bool Modified
    {
        get
        {
            return modified;
        }
        set
        {
            modified = value;
            // The Save button is enabled only while there are unsaved changes.
            btnSave.Enabled = modified;
        }
    }

    /// <summary>
    /// Binds the configuration to the grids.
    /// </summary>
    private void BindGrids()
    {
        bsZone.DataSource = config.Zones;
        bsSection.DataSource = config.Sections;
        bsRelay.DataSource = config.Relays;
        bsNumElem.DataSource = config.NumElems;

        // Sets the combo column to show these labels while storing the NumElemType key in the
        // bound property. The column gets its data source last, after the display and value
        // members are set.
        List<KeyValuePair<NumElemType, string>> numElemTypes =
        [
            new(NumElemType.Temp, "Темп./влаж."),
            new(NumElemType.Cntr, "Счётчик"),
            new(NumElemType.Volt, "Напр./ток")
        ];
        colNumElemType.DisplayMember = nameof(KeyValuePair<object, object>.Value);
        colNumElemType.ValueMember = nameof(KeyValuePair<object, object>.Key);
        colNumElemType.DataSource = numElemTypes;

        // Mono binds the columns only to a source that already holds its items, so the grids are
        // bound again now that they do.
        foreach (DataGridView dgv in new[] { dgvZone, dgvSection, dgvRelay, dgvNumElem })
        {
            object dataSource = dgv.DataSource;
            dgv.DataSource = null;
            dgv.DataSource = dataSource;
        }
    }

    /// <summary>
    /// Executes an action depending on the sender.
    /// </summary>
    private bool ChooseSource(object sender,
        object zoneButton, object sectionButton, object relayButton, object numElemButton,
        out ElemConfig[]? elems, out BindingSource? bs)
    {
        // Picks the element array and binding source that belong to the clicked button, by
        // comparing references against the four buttons given in zone, section, relay, numeric
        // order. When the sender matches none of them, both outputs are null and the method
        // returns false, so callers do nothing.
        if (sender == zoneButton)
        {
            elems = config.Zones;
            bs = bsZone;
        }
        else if (sender == sectionButton)
        {
            elems = config.Sections;
            bs = bsSection;
        }
        else if (sender == relayButton)
        {
            elems = config.Relays;
            bs = bsRelay;
        }
        else if (sender == numElemButton)
        {
            elems = config.NumElems;
            bs = bsNumElem;
        }
        else
        {
            elems = null;
            bs = null;
        }

        return elems != null;
    }

    /// <summary>
    /// Saves the device configuration to a file.
    /// </summary>
    private bool SaveConfig()
    {
        // Nothing is written when there are no changes, and that still counts as success. This
        // lets the closing handler call it without checks.
        if (Modified)
        {
            if (config.Save(Path.Combine(appDirs.ConfigDir,
                ConverterDeviceConfig.GetFileName(deviceNum)), out string errMsg))
            {
                Modified = false;
                return true;
            }
            else
            {
                ScadaUiUtils.ShowError(errMsg);
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    private void FrmDeviceConfig_Load(object sender, EventArgs e)
    {
        // The designer title holds a {0} placeholder that is filled with the device number here.
        Text = string.Format(Text, deviceNum);

        string filePath = Path.Combine(appDirs.ConfigDir,
            ConverterDeviceConfig.GetFileName(deviceNum));
        // A missing file is not an error, so the form opens with the default configuration. A load
        // failure is reported but the grids are still bound.
        if (File.Exists(filePath) && !config.Load(filePath, out string errMsg))
            ScadaUiUtils.ShowError(errMsg);

        BindGrids();
        // Reset after binding, so any change events raised while binding do not leave the form
        // marked as modified.
        Modified = false;
    }

    private void FrmDevice_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (Modified)
        {
            switch (MessageBox.Show(CommPhrases.SaveDeviceConfigConfirm,
                Scada.Lang.CommonPhrases.QuestionCaption,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // The form closes only if the save succeeds. A failed save shows its error and
                    // keeps the form open, so edits are not lost. Choosing No closes without
                    // saving.
                    e.Cancel = !SaveConfig();
                    break;
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }
    }

    private void btnClearNames_Click(object sender, EventArgs e)
    {
        if (ChooseSource(sender, btnClearZoneNames, btnClearSectionNames,
            btnClearRelayNames, btnClearNumElemNames, out ElemConfig[]? elems, out BindingSource? bs))
        {
            foreach (ElemConfig elem in elems!)
                elem.Name = "";

            // The elements are changed directly, not through the grid, so the binding source must
            // be reset or the grid keeps showing the old values.
            bs!.ResetBindings(false);
            Modified = true;
        }
    }

    private void btnSelectAll_Click(object sender, EventArgs e)
    {
        if (ChooseSource(sender, btnSelectAllZones, btnSelectAllSections,
            btnSelectAllRelays, btnSelectAllNumElems, out ElemConfig[]? elems, out BindingSource? bs))
        {
            foreach (ElemConfig elem in elems!)
                elem.Control = true;

            bs!.ResetBindings(false);
            Modified = true;
        }
    }

    private void btnDeselectAll_Click(object sender, EventArgs e)
    {
        if (ChooseSource(sender, btnDeselectAllZones, btnDeselectAllSections,
            btnDeselectAllRelays, btnDeselectAllNumElems, out ElemConfig[]? elems, out BindingSource? bs))
        {
            foreach (ElemConfig elem in elems!)
                elem.Control = false;

            bs!.ResetBindings(false);
            Modified = true;
        }
    }


    /// <summary>
    /// Every grid shares this handler, so any cell edit marks the configuration as modified.
    /// </summary>
    private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
        Modified = true;
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        SaveConfig();
    }
}
