/*
 * Checks the Igla device view end to end: its channel prototypes, then the control form reading a
 * value through the line and writing a value through the agent. A command is sent to a line that
 * is connected over loopback to a fake device, and the device's reply then shows in the form. The
 * other test drives the parameter dialog alone and checks which texts it accepts and the bytes it
 * produces.
 */
using Scada.Agent;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvIgla.Logic;
using Scada.Comm.Drivers.DrvIgla.View;
using Scada.Comm.Drivers.DrvIgla.View.Forms;
using Scada.Data.Models;
using Xunit;

namespace Scada.Tests;

public class IglaViewTests
{
    /// <summary>
    /// Returns the index of the first combo box item whose Name property, trimmed, equals name; the
    /// property is read by reflection because the test does not reference the item type, and First
    /// throws if no item matches.
    /// </summary>
    private static int FindCommand(ComboBox cbCmd, string name) => Enumerable.Range(0, cbCmd.Items.Count)
        .First(i => ((string)cbCmd.Items[i].GetType().GetProperty("Name").GetValue(cbCmd.Items[i])).Trim() == name);

    [Fact]
    public void ControlForm_ReadsAndWritesThroughTheAgent()
    {
        // Device 1 with numeric address 5; StartConnected starts the line and hands the fake
        // device the peer end of the loopback socket pair, whose requests it records.
        TestLine test = new(ctx => new DrvIglaLogic(ctx), TestLine.NewDevice(1, 5));
        FakeIgla igla = new(test.StartConnected());
        DrvIglaView driverView = new() { AppDirs = test.AppDirs, AgentClient = new AgentClient(test.AppDirs) };
        DeviceView deviceView = driverView.CreateDeviceView(new LineConfig(), new DeviceConfig { DeviceNum = 1 });
        FrmControl form = null;
        ComboBox cbCmd = null;
        TeleCommand writeCmd = null;
        // the form's controls may be touched from its own thread only
        Control.CheckForIllegalCrossThreadCalls = true;

        Assert.True(deviceView.CanShowProperties);
        Assert.Equal(["OilLevel", "WaterLevel", "AvgTemp", "TermCnt", "Temp1"], deviceView.GetCnlPrototypes().Take(5).Select(p => p.TagCode));
        Assert.Equal(27, deviceView.GetCnlPrototypes().Count);
        // Steps run in order, each retried by UiDriver until it returns true: open the form, read,
        // wait for the reply, start a write, enter the value, wait for the command file, then
        // break off the wait and close.
        UiDriver.Drive(deviceView.ShowProperties,
            () => (form = UiDriver.Form<FrmControl>()) != null,
            () =>
            {
                cbCmd = form.Get<ComboBox>("cbCmd");
                // Read stays disabled until a command is selected, and Write stays disabled for a
                // read-only command.
                Assert.False(form.Get<Button>("btnRead").Enabled);
                cbCmd.SelectedIndex = FindCommand(cbCmd, "Версия ПО");
                Assert.False(form.Get<Button>("btnWrite").Enabled);
                form.Get<Button>("btnRead").PerformClick();
                Assert.False(cbCmd.Enabled);
                // The read only queues a command, so the test processes the line's commands itself
                // to send the request to the fake device.
                test.Line.ProcessCommands(test.AppDirs);
                return true;
            },
            () => form.Get<TextBox>("txtResult").Text.Contains("ВЕРСИЯ ПО: 04.12") && cbCmd.Enabled,
            () =>
            {
                // The recorded last request must carry command code 0x01, the one the read of the
                // software version sends.
                Assert.Equal(0x01, igla.Requests.Last().Cmd);
                cbCmd.SelectedIndex = FindCommand(cbCmd, "Высота установки нижнего термометра 1, мм");
                // Write opens a modal FrmParamVal; posting the click lets this step return and be
                // counted, otherwise the timer ticks inside the dialog would rerun this same step.
                form.BeginInvoke(new Action(form.Get<Button>("btnWrite").PerformClick));
                return true;
            },
            () => UiDriver.Form<FrmParamVal>() is FrmParamVal frmParamVal && Write(frmParamVal, "1000"),
            () => Directory.GetFiles(test.AppDirs.CmdDir, CommandFile.SearchPattern).SingleOrDefault() is string fileName &&
                (writeCmd = CommandFile.Read(fileName)) != null,
            () =>
            {
                // breaking off the wait gives the controls back
                Assert.False(cbCmd.Enabled);
                form.Get<Button>("btnBreak").PerformClick();
                Assert.True(cbCmd.Enabled);
                Assert.True(form.Get<Button>("btnWrite").Enabled);
                Assert.Contains("Ожиданиие прервано", form.Get<TextBox>("txtResult").Text);
                form.Close();
                return true;
            });

        // The write reaches the agent as a command file rather than through the line, so its
        // content is read from the command folder.
        Assert.Equal((1, 0x83), (writeCmd.DeviceNum, writeCmd.CmdNum));
        // The last two bytes are 1000 = 0x03E8, high byte first.
        Assert.Equal([0x01, 0x03, 0xE8], writeCmd.CmdData);
    }

    /// <summary>
    /// Returns true so the entry can serve directly as a UiDriver step.
    /// </summary>
    private static bool Write(FrmParamVal form, string text)
    {
        form.Get<TextBox>("txtParamVal").Text = text;
        form.Get<Button>("btnWrite").PerformClick();
        return true;
    }

    [Fact]
    public void ParamValue_CheckedAndConvertedHighByteFirst()
    {
        (ParamValType, string, byte[])[] cases =
        [
            (ParamValType.Dec2bytes, "65536", null),
            (ParamValType.Dec2bytes, "-1", null),
            (ParamValType.Hex8bytes, "0A1B2C3D4E5F607", null),
            (ParamValType.Hex8bytes, "0A1B2C3D4E5F607G", null),
            (ParamValType.Hex8bytes, "0a1B2C3D4E5F6071", [0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F, 0x60, 0x71])
        ];

        // 65536 and -1 fall outside two unsigned bytes; 15 hex digits and a non-hex "G" are
        // rejected; 16 digits in either letter case give eight bytes in text order.
        foreach ((ParamValType type, string text, byte[] expected) in cases)
        {
            using FrmParamVal form = new("    Параметр", type);
            DialogResult result = UiDriver.Drive(form.ShowDialog, () =>
            {
                // The label shows the command name without the leading spaces passed to the
                // constructor.
                Assert.Equal("Параметр", form.Get<Label>("lblCmdName").Text);
                form.Get<TextBox>("txtParamVal").Text = text;
                Assert.Equal(expected != null, form.Get<Button>("btnWrite").Enabled);
                (expected != null ? form.Get<Button>("btnWrite") : form.Get<Button>("btnCancel")).PerformClick();
                return true;
            });

            Assert.Equal(expected != null ? DialogResult.OK : DialogResult.Cancel, result);
            Assert.Equal(expected, form.ParamVal);
        }
    }
}
