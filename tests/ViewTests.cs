/*
 * Checks the device views of four drivers as the Administrator uses them for a new device. The
 * tests cover the default polling options, the channel prototypes, and the properties dialogs,
 * which are driven through their controls. CreateDeviceView sets up each view against the test's
 * own instance folder and stores the view's default polling options in the config. The Ivtm7M and
 * S2000PP tests check that what the dialogs save changes the stored options or the prototypes.
 */
using Scada.Agent;
using Scada.Comm;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvBarcodeScanner.View;
using Scada.Comm.Drivers.DrvCe301.View;
using Scada.Comm.Drivers.DrvIvtm7M.View;
using Scada.Comm.Drivers.DrvS2000PP.View;
using Scada.Comm.Drivers.DrvS2000PP.View.Forms;
using Scada.Forms.Forms;
using System.ComponentModel;
using Xunit;

namespace Scada.Tests;

public class ViewTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own fresh instance folder
    /// under the temp path.
    /// </summary>
    private readonly AppDirs appDirs = TestLine.NewAppDirs();

    /// <summary>
    /// Creates the device view as the Administrator does for a new device.
    /// </summary>
    private DeviceView CreateDeviceView(DriverView driverView, DeviceConfig deviceConfig = null)
    {
        // The folders and the agent client are set before CreateDeviceView, the order in which the
        // view receives them.
        driverView.AppDirs = appDirs;
        driverView.AgentClient = new AgentClient(appDirs);
        deviceConfig ??= new DeviceConfig { DeviceNum = 1 };
        DeviceView deviceView = driverView.CreateDeviceView(new LineConfig(), deviceConfig);
        // The tests then read the defaults from DeviceConfig.PollingOptions, for example 5000 and
        // 200 for the barcode scanner or the Ivtm7M custom options.
        deviceConfig.PollingOptions = deviceView.GetPollingOptions();
        return deviceView;
    }

    [Fact]
    public void BarcodeScannerView_NewDeviceOptionsAndPrototypes()
    {
        DeviceView deviceView = CreateDeviceView(new DrvBarcodeScannerView());

        Assert.Equal((5000, 200), (deviceView.DeviceConfig.PollingOptions.Timeout, deviceView.DeviceConfig.PollingOptions.Delay));
        Assert.Equal(["ReadCount", "ReadTime"], deviceView.GetCnlPrototypes().Select(p => p.TagCode));
    }

    [Fact]
    public void Ce301View_PrototypesInGroupOrder()
    {
        DeviceView deviceView = CreateDeviceView(new DrvCe301View());
        List<CnlPrototype> prototypes = deviceView.GetCnlPrototypes().ToList();

        // The first ten prototypes, then four skipped, then from index 14 the frequency, power
        // factor and energy groups; index 39 is the last of the 40.
        Assert.Equal(40, prototypes.Count);
        Assert.Equal(["Ua", "Ub", "Uc", "Ia", "Ib", "Ic", "Pa", "Pb", "Pc", "Psum"], prototypes.Take(10).Select(p => p.TagCode));
        Assert.Equal("P сум.", prototypes[9].Name);
        Assert.Equal(["F", "Cos", "+Wa", "-Wa", "+Wr", "-Wr", "+Wa_tar1"], prototypes.Skip(14).Take(7).Select(p => p.TagCode));
        Assert.Equal(("-Wr 5 тар.", "kVARh"), (prototypes[39].Name, prototypes[39].UnitCode));
    }

    /// <summary>
    /// Reads the property through TypeDescriptor, so its type converter turns display texts into
    /// values as the property grid would.
    /// </summary>
    private static PropertyDescriptor Property(object options, string name) => TypeDescriptor.GetProperties(options)[name];

    [Fact]
    public void Ivtm7MView_OptionsEditedInTheDialogAndStoredOnOK()
    {
        DrvIvtm7MView driverView = new();
        DeviceView deviceView = CreateDeviceView(driverView);
        var customOptions = deviceView.DeviceConfig.PollingOptions.CustomOptions;

        Assert.True(driverView.RequireRegistration);
        Assert.Equal(new Dictionary<string, string> { ["ProtocolVersion"] = "Auto", ["LegacyAddressFormat"] = "false",
            ["CommLossDuration"] = "60" }, customOptions);
        Assert.Equal(11, deviceView.GetCnlPrototypes().Count);

        // First Cancel: ShowProperties returns false and the stored options keep their defaults.
        // Then OK: the same edits are stored, and "Новая" is stored as "New".
        foreach (bool ok in new[] { false, true })
        {
            bool changed = UiDriver.Drive(deviceView.ShowProperties, () =>
            {
                FrmOptions form = UiDriver.Form<FrmOptions>();

                if (form == null)
                    return false;

                object options = form.Options;
                Property(options, "ProtocolVersion").SetValue(options, Property(options, "ProtocolVersion").Converter.ConvertFromString("Новая"));
                Property(options, "LegacyAddressFormat").SetValue(options, Property(options, "LegacyAddressFormat").Converter.ConvertFromString("Да"));
                Property(options, "CommLossDuration").SetValue(options, 15);
                ((Button)(ok ? form.AcceptButton : form.CancelButton)).PerformClick();
                return true;
            });

            Assert.Equal(ok, changed);
            Assert.Equal(ok ? "New" : "Auto", customOptions["ProtocolVersion"]);
            Assert.Equal(ok ? "true" : "false", customOptions["LegacyAddressFormat"]);
            Assert.Equal(ok ? "15" : "60", customOptions["CommLossDuration"]);
        }
    }

    [Fact]
    public void S2000PPView_DialogEditsTheFileThatMakesThePrototypes()
    {
        DrvS2000PPView driverView = new();
        DeviceView deviceView = CreateDeviceView(driverView, new DeviceConfig { DeviceNum = 4 });
        // The device's configuration file is named after the driver and the device number padded
        // to three digits, here 004.
        string fileName = Path.Combine(appDirs.ConfigDir, "DrvS2000PP_004.xml");

        Assert.True(driverView.RequireRegistration);
        // Prototypes come from that file, which does not exist until the dialog saves it.
        Assert.Throws<ScadaException>(() => deviceView.GetCnlPrototypes());

        FrmDeviceConfig form = null;
        UiDriver.Drive(deviceView.ShowProperties,
            () => (form = UiDriver.Form<FrmDeviceConfig>()) != null,
            () =>
            {
                DataGridView dgvZone = form.Get<DataGridView>("dgvZone");
                Assert.Equal(("1", "Zone1"), (dgvZone[0, 0].FormattedValue, dgvZone[2, 0].FormattedValue));
                form.Get<Button>("btnSelectAllZones").PerformClick();
                form.Get<Button>("btnDeselectAllZones").PerformClick();
                // Row index 2 is zone 3; after the select and deselect buttons it is the only zone
                // marked in column 3, and it gets a name.
                dgvZone[1, 2].Value = "Вход";
                dgvZone[3, 2].Value = true;
                form.Get<TabControl>("tabControl").SelectedIndex = 2;
                form.Get<Button>("btnSelectAllRelays").PerformClick();
                form.Get<Button>("btnClearRelayNames").PerformClick();
                DataGridViewCell typeCell = form.Get<DataGridView>("dgvNumElem")[2, 1];
                // The enum type is taken from the cell's current value, since the test does not
                // reference it.
                typeCell.Value = Enum.Parse(typeCell.Value.GetType(), "Volt");
                form.Get<DataGridView>("dgvNumElem")[4, 1].Value = true;
                Assert.True(form.Get<Button>("btnSave").Enabled);
                form.Get<Button>("btnSave").PerformClick();
                // Saving clears the unsaved-changes state, so Save is disabled again.
                Assert.False(form.Get<Button>("btnSave").Enabled);
                form.Close();
                return true;
            });

        List<CnlPrototype> prototypes = deviceView.GetCnlPrototypes().ToList();
        // One events channel, zone 3 only, all 255 relays under default names because their names
        // were cleared, and numeric element row 1, which becomes Numeric2.
        Assert.Equal(1 + 1 + 255 + 1, prototypes.Count);
        Assert.Equal(("События", "Events"), (prototypes[0].Name, prototypes[0].TagCode));
        Assert.Equal(("Вход", "Zone3", "BolidCommand", 3), (prototypes[1].Name, prototypes[1].TagCode, prototypes[1].OutFormatCode, prototypes[1].EventMask));
        Assert.Equal(("Реле 1", "Relay1", "OffOn"), (prototypes[2].Name, prototypes[2].TagCode, prototypes[2].FormatCode));
        Assert.Equal(("Значение 2", "Numeric2"), (prototypes[257].Name, prototypes[257].TagCode));
        Assert.Contains("type=\"Volt\"", File.ReadAllText(fileName));

        // the file is loaded back by position; a change then asks before closing
        bool asked = false;
        UiDriver.Drive(deviceView.ShowProperties,
            () => (form = UiDriver.Form<FrmDeviceConfig>()) != null,
            () =>
            {
                Assert.Equal("Вход", form.Get<DataGridView>("dgvZone")[1, 2].Value);
                // Row 254 is the 255th relay, still selected after the reload.
                Assert.Equal(true, form.Get<DataGridView>("dgvRelay")[3, 254].Value);
                form.Get<Button>("btnClearZoneNames").PerformClick();
                // Clearing the names is an unsaved change, so closing shows a question box;
                // posting the close lets the next step find and answer that box.
                form.BeginInvoke(new Action(form.Close));
                return true;
            },
            () => asked = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible) is Form box &&
                box.Text == Lang.CommonPhrases.QuestionCaption && Close(box, DialogResult.No));

        Assert.True(asked);
        // Answering No closes without saving, so the saved zone name is still there.
        Assert.Equal("Вход", deviceView.GetCnlPrototypes().ElementAt(1).Name);
    }

    /// <summary>
    /// Setting DialogResult closes a modal form; the return value of true lets the call end a step
    /// condition.
    /// </summary>
    private static bool Close(Form form, DialogResult result)
    {
        form.DialogResult = result;
        return true;
    }
}
