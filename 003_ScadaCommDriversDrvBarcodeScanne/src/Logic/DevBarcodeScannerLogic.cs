/*
 * Polls a barcode scanner line. Each session reads bytes until a carriage return or the timeout.
 * When anything arrives, the session logs it, increments the read count, stamps the read time,
 * queues an event and writes the barcode to a file in the command directory. InitDeviceTags builds
 * the tags from CnlPrototypeFactory, and InitDeviceData zeroes the count that Session later
 * increments. The input buffer is allocated once and reused by every session.
 */
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Data.Models;
using Scada.Lang;
using Scada.Log;
using System;
using System.IO;
using System.Text;

namespace Scada.Comm.Drivers.DrvBarcodeScanner.Logic
{
    /// <summary>
    /// Логика работы устройства опроса штрихкодов
    /// </summary>
    internal class DevBarcodeScannerLogic : DeviceLogic
    {
        private const int InBufSize = 100;
        /// <summary>
        /// Byte 13 is a carriage return, so each read ends at the end of a scanned line.
        /// </summary>
        private static readonly BinStopCondition LineEndStopCond = new BinStopCondition(13);

        private readonly byte[] inBuf;

        public DevBarcodeScannerLogic(ICommContext commContext, ILineContext lineContext, DeviceConfig deviceConfig)
            : base(commContext, lineContext, deviceConfig)
        {
            inBuf = new byte[InBufSize];
        }

        private void WriteBarcode(string barcode)
        {
            try
            {
                // Device number 7 gives DrvBarcodeScanner_007.txt; append is false, so the file
                // holds only the latest barcode.
                string fileName = Path.Combine(AppDirs.CmdDir, $"{DriverUtils.DriverCode}_{DeviceNum:D3}.txt");

                using (var writer = new StreamWriter(fileName, false, Encoding.ASCII))
                {
                    writer.Write(barcode);
                }
            }
            catch (Exception ex)
            {
                // A write failure is only logged, so the session still finishes its request.
                Log.WriteLine("Ошибка при записи штрихкода в файл: " + ex.Message);
            }
        }

        public override void InitDeviceTags()
        {
            DeviceTags.AddGroup(CnlPrototypeFactory.GetGroup().ToTagGroup());
            DeviceTags.FlattenGroups = true;
        }

        public override void InitDeviceData()
        {
            base.InitDeviceData();
            DeviceData.Set(TagCode.ReadCount, 0.0);
        }

        public override void Session()
        {
            base.Session();

            int bytesRead = Connection.Read(inBuf, 0, InBufSize, PollingOptions.Timeout, LineEndStopCond,
                out _, ProtocolFormat.String, out _);

            if (bytesRead > 0)
            {
                string barcode = ScadaUtils.BytesToString(inBuf, 0, bytesRead, false, true);

                string message = string.Format(Locale.IsRussian ?
                    "Считан штрихкод: {0}" :
                    "Received barcode: {0}", barcode);
                Log.WriteAction(message);

                DeviceData.Add(TagCode.ReadCount, 1.0);
                DeviceData.SetDateTime(TagCode.ReadTime, DateTime.Now);
                // The event is stamped in UTC, while the ReadTime tag holds local time.
                DeviceData.EnqueueEvent(new DeviceEvent(DeviceTags[TagCode.ReadCount])
                {
                    Timestamp = DateTime.UtcNow,
                    TextFormat = EventTextFormat.AsIs,
                    Text = message,
                    Descr = message
                });

                WriteBarcode(barcode);
            }

            FinishRequest();
            FinishSession();
        }
    }
}
