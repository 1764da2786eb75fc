/*
 * Per-device view that opens the settings form and turns the saved device settings into channel
 * prototypes. GetCnlPrototypes reads the device's XML file from the config directory. It then
 * emits one events channel, followed by a channel for every zone, section, relay and numeric value
 * whose Control flag is set, in that order. Elements without the flag get no channel at all.
 */
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvS2000PP.Config;
using Scada.Comm.Drivers.DrvS2000PP.View.Forms;
using Scada.Data.Models;
using System.Collections.Generic;
using System.IO;

namespace Scada.Comm.Drivers.DrvS2000PP.View
{
    internal class DevS2000PPView : DeviceView
    {
        public DevS2000PPView(DriverView parentView, LineConfig lineConfig, DeviceConfig deviceConfig) :
            base(parentView, lineConfig, deviceConfig)
        {
            CanShowProperties = true;
        }

        public override bool ShowProperties()
        {
            // The modal form receives the app directories and the device number, which locate the
            // same file that GetCnlPrototypes reads; the method returns false whatever the user
            // does in the form.
            new FrmDeviceConfig(AppDirs, DeviceNum).ShowDialog();
            return false;
        }

        public override ICollection<CnlPrototype> GetCnlPrototypes()
        {
            ConverterDeviceConfig deviceConfig = new();

            // A load failure is turned into a ScadaException carrying the loader's message, so no
            // partial channel list is returned.
            if (!deviceConfig.Load(Path.Combine(
                AppDirs.ConfigDir, ConverterDeviceConfig.GetFileName(DeviceNum)), out string errMsg))
            {
                throw new ScadaException(errMsg);
            }

            List<CnlPrototype> cnlPrototypes = new();

            // One mask value, with events and command logging enabled, is computed once and shared
            // by all zone, section and relay channels; the events and numeric channels get no
            // mask.
            EventMask eventMask = new()
            {
                Enabled = true,
                Command = true
            };
            int eventMaskVal = eventMask.Value;

            cnlPrototypes.Add(new CnlPrototype
            {
                Name = TagNamer.EventsTagName,
                TagCode = TagNamer.EventsTagCode,
                FormatCode = "N0"
            });

            foreach (ElemConfig elemConfig in deviceConfig.Zones)
            {
                if (elemConfig.Control)
                {
                    // Zone and section channels share the state format and quantity and differ
                    // only in the command output format.
                    cnlPrototypes.Add(new CnlPrototype
                    {
                        Name = elemConfig.DisplayName,
                        CnlTypeID = 2,
                        TagCode = elemConfig.TagCode,
                        EventMask = eventMaskVal,
                        FormatCode = BolidFormatCode.BolidState,
                        OutFormatCode = BolidFormatCode.BolidCommand,
                        QuantityCode = "SecState"
                    });
                }
            }

            foreach (ElemConfig elemConfig in deviceConfig.Sections)
            {
                if (elemConfig.Control)
                {
                    cnlPrototypes.Add(new CnlPrototype
                    {
                        Name = elemConfig.DisplayName,
                        CnlTypeID = 2,
                        TagCode = elemConfig.TagCode,
                        EventMask = eventMaskVal,
                        FormatCode = BolidFormatCode.BolidState,
                        OutFormatCode = BolidFormatCode.DisarmArm,
                        QuantityCode = "SecState"
                    });
                }
            }

            foreach (ElemConfig elemConfig in deviceConfig.Relays)
            {
                if (elemConfig.Control)
                {
                    // Unlike zones and sections, relays have no output format set.
                    cnlPrototypes.Add(new CnlPrototype
                    {
                        Name = elemConfig.DisplayName,
                        CnlTypeID = 2,
                        TagCode = elemConfig.TagCode,
                        EventMask = eventMaskVal,
                        FormatCode = "OffOn",
                        QuantityCode = "RelayState"
                    });
                }
            }

            foreach (NumElemConfig numElemConfig in deviceConfig.NumElems)
            {
                if (numElemConfig.Control)
                {
                    // Numeric channels get only a name and a tag code, with no type, mask or
                    // format.
                    cnlPrototypes.Add(new CnlPrototype
                    {
                        Name = numElemConfig.DisplayName,
                        TagCode = numElemConfig.TagCode
                    });
                }
            }

            return cnlPrototypes;
        }
    }
}
