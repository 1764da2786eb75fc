/*
 * Polls a tank-gauging device through HostLink request frames, or, when the device address is the
 * broadcast address, only sends one data-transmission request per session and reads nothing back.
 * OnCommLineStart runs first and builds the request packages once, either the broadcast package or
 * the polling packages, and also reads the IgnoreErrors option and the Skip= list. Session then
 * sends the polling requests in a fixed order. The counts decoded from the ProdTemp and
 * ProdDens/CalcDens replies (termCnt, densCnt) decide how many per-sensor requests follow and
 * which per-sensor tags are invalidated. Every request, including telecommands from SendCommand,
 * goes through Request, which shares inBuf and inBufLen with DecodeResponse and invalidates the
 * related tags when no reply is decoded.
 */
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Data.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scada.Comm.Drivers.DrvIgla.Logic
{
    /// <summary>
    /// Implements the device logic.
    /// <para>Реализует логику работы КП.</para>
    /// </summary>
    internal class DevIglaLogic : DeviceLogic
    {
        /// <summary>
        /// Represents a package HostLink to send.
        /// </summary>
        private class Package
        {
            /// <summary>
            /// Constructor for polling requests. The description comes from HostLink.GetReqDescr.
            /// When ptNum is nonzero, that description is used as a format template with ptNum as
            /// its single argument, so each per-sensor package gets its own log text.
            /// </summary>
            public Package(byte cmdCode, byte ptNum, int tagIndex, byte[] buffer)
            {
                CmdCode = cmdCode;
                PtNum = ptNum;
                TagIndex = tagIndex;
                Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));

                string reqDescr = HostLink.GetReqDescr(cmdCode);
                Descr = ptNum == 0 ? reqDescr : string.Format(reqDescr, ptNum);
            }

            /// <summary>
            /// Constructor for telecommand requests. TagIndex is fixed at -1, so DecodeResponse
            /// writes no tag value for the reply, and the caller supplies the log description.
            /// </summary>
            public Package(byte cmdCode, byte ptNum, byte[] buffer, string descr)
            {
                CmdCode = cmdCode;
                PtNum = ptNum;
                TagIndex = -1;
                Buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
                Descr = descr ?? throw new ArgumentNullException(nameof(descr));
            }

            public byte CmdCode { get; }
            public byte PtNum { get; }
            /// <summary>
            /// Index of the tag that receives the decoded value, or -1 for none. Request also
            /// checks it against skippedTags.
            /// </summary>
            public int TagIndex { get; }
            public byte[] Buffer { get; }
            public string Descr { get; }
        }

        /// <summary>
        /// Upper limit for one response read. A reply with no 0x0D byte within 100 bytes is cut off
        /// at this length.
        /// </summary>
        private const int InBufLength = 100;
        /// <summary>
        /// Reading stops at the first 0x0D byte, which ends a response frame; the read is otherwise
        /// capped at InBufLength bytes.
        /// </summary>
        private static readonly BinStopCondition StopCond = new BinStopCondition(0x0D);

        /// <summary>
        /// Shared by Request, which fills it, and DecodeResponse, which parses it. inBufLen marks
        /// how many bytes are valid.
        /// </summary>
        private readonly byte[] inBuf;                         // буфер входящих данных
        private readonly byte addr;                            // адрес КП из физического канала
        /// <summary>
        /// True when the address equals DeviceConst.BroadcastAddr (240). It switches off tags,
        /// polling and telecommands.
        /// </summary>
        private readonly bool broadcastMode;                   // признак, что КП в режиме трансляции
        /// <summary>
        /// Holds the path of the command result file. Each WriteCmdResult call overwrites this
        /// file.
        /// </summary>
        private readonly string cmdResultFileName;             // имя файла результата выполнения команды
        private int inBufLen;                                  // количество байтов во входном буфере
        /// <summary>
        /// Updated from each decoded ProdTemp reply and kept across sessions. It limits how many
        /// ProdTemp1 requests Session sends.
        /// </summary>
        private int termCnt;                                   // количество термозондов
        /// <summary>
        /// Updated from both ProdDens and CalcDens replies, so the later CalcDens reply decides the
        /// count. It limits the ProdDens1 and DensTemp1 requests.
        /// </summary>
        private int densCnt;                                   // количество рефрактометров
        private bool ignoreErrors;                             // игнорировать ошибки
        /// <summary>
        /// Holds zero-based tag indexes parsed from the Skip= option, or null when the option is
        /// absent or unparsable.
        /// </summary>
        private HashSet<int> skippedTags;                      // пропускаемые сигналы

        /// <summary>
        /// Holds packages for the single-value requests, keyed by command code. Session looks them
        /// up by that code.
        /// </summary>
        private Dictionary<byte, Package> packages;            // пакеты запросов
        /// <summary>
        /// This array and the three below are indexed by sensor number minus one.
        /// </summary>
        private Package[] prodTempPackages;                    // пакеты запросов температуры в продукте
        private Package[] prodDensPackages;                    // пакеты запросов плотности продукта
        private Package[] layerSepPackages;                    // пакеты запросов уровня нижней границы
        private Package[] densTempPackages;                    // пакеты запросов температуры технологической среды
        private Package broadcastPackage;                      // пакет широковещательной передачи данных


        public DevIglaLogic(ICommContext commContext, ILineContext lineContext, DeviceConfig deviceConfig)
            : base(commContext, lineContext, deviceConfig)
        {
            inBuf = new byte[InBufLength];
            // The numeric address is cast to byte, so only its low 8 bits reach the frame.
            addr = (byte)NumAddress;
            broadcastMode = addr == DeviceConst.BroadcastAddr;
            cmdResultFileName = Path.Combine(AppDirs.LogDir, DriverUtils.GetCmdResultFileName(DeviceNum));

            inBufLen = 0;
            termCnt = 0;
            densCnt = 0;
            ignoreErrors = false;
            skippedTags = null;

            packages = null;
            prodTempPackages = null;
            prodDensPackages = null;
            layerSepPackages = null;
            densTempPackages = null;
            broadcastPackage = null;

            // A broadcast device only transmits, so telecommands are turned off for it.
            CanSendCommands = !broadcastMode;
        }


        /// <summary>
        /// Инициализировать пакеты запросов
        /// </summary>
        private void InitPackages()
        {
            // Each request frame is encoded once here and reused unchanged on every session.
            packages = new Dictionary<byte, Package>
            {
                { HostLink.OilLevel, new Package(
                    HostLink.OilLevel, 0, (int)TagIndex.OilLevel,
                    HostLink.EncodePackage(addr, HostLink.OilLevel)) },
                { HostLink.WaterLevel, new Package(
                    HostLink.WaterLevel, 0, (int)TagIndex.WaterLevel,
                    HostLink.EncodePackage(addr, HostLink.WaterLevel)) },
                { HostLink.ProdTemp, new Package(
                    HostLink.ProdTemp, 0, (int)TagIndex.ProdTemp_Avg,
                    HostLink.EncodePackage(addr, HostLink.ProdTemp)) },
                { HostLink.ProdDens, new Package(
                    HostLink.ProdDens, 0, (int)TagIndex.ProdDens_Avg,
                    HostLink.EncodePackage(addr, HostLink.ProdDens)) },
                { HostLink.CalcDens, new Package(
                    HostLink.CalcDens, 0, (int)TagIndex.CalcDens,
                    HostLink.EncodePackage(addr, HostLink.CalcDens)) },
                { HostLink.OilVolume, new Package(
                    HostLink.OilVolume, 0, (int)TagIndex.OilVolume,
                HostLink.EncodePackage(addr, HostLink.OilVolume)) },
                { HostLink.OilMass, new Package(
                    HostLink.OilMass, 0, (int)TagIndex.OilMass,
                HostLink.EncodePackage(addr, HostLink.OilMass)) }
            };

            prodTempPackages = new Package[DeviceConst.MaxTermCnt];

            // Sensor numbers start at 1. Sensor i goes to array slot i-1 and to tag ProdTemp1+i-1.
            // For example, i = 3 uses slot 2 and tag ProdTemp1+2.
            for (byte i = 1; i <= DeviceConst.MaxTermCnt; i++)
            {
                prodTempPackages[i - 1] = new Package(
                    HostLink.ProdTemp1, i, (int)TagIndex.ProdTemp1 + i - 1,
                    HostLink.EncodePackage(addr, HostLink.ProdTemp1, i));
            }

            prodDensPackages = new Package[DeviceConst.MaxDensCnt];

            for (byte i = 1; i <= DeviceConst.MaxDensCnt; i++)
            {
                prodDensPackages[i - 1] = new Package(
                    HostLink.ProdDens1, i, (int)TagIndex.ProdDens1 + i - 1,
                    HostLink.EncodePackage(addr, HostLink.ProdDens1, i));
            }

            layerSepPackages = new Package[DeviceConst.MaxLayerCnt];

            for (byte i = 1; i <= DeviceConst.MaxLayerCnt; i++)
            {
                layerSepPackages[i - 1] = new Package(
                    HostLink.LayerSep, i, (int)TagIndex.LayerSep1 + i - 1,
                    HostLink.EncodePackage(addr, HostLink.LayerSep, i));
            }

            densTempPackages = new Package[DeviceConst.MaxDensCnt];

            for (byte i = 1; i <= DeviceConst.MaxDensCnt; i++)
            {
                densTempPackages[i - 1] = new Package(
                    HostLink.DensTemp1, i, (int)TagIndex.DensTemp1 + i - 1,
                    HostLink.EncodePackage(addr, HostLink.DensTemp1, i));
            }
        }

        /// <summary>
        /// Инициализировать пакет широковещательного запроса
        /// </summary>
        private void InitBroadcastPackage()
        {
            // The broadcast package has tag index -1 because no reply is decoded for it.
            broadcastPackage = new Package(HostLink.RequestDataTransmission, 0, -1,
                HostLink.EncodePackage(addr, HostLink.RequestDataTransmission));
        }

        /// <summary>
        /// Разобрать ответ КП
        /// </summary>
        private bool DecodeResponse(byte cmdCode, byte ptNum, int tagIndex)
        {
            bool result = true;

            // If the frame fails HostLink's checks, the error is logged and false is returned
            // before any tag is touched.
            if (!HostLink.DecodePackage(inBuf, 0, inBufLen, out byte responseAddr, out byte responseCmdCode, 
                out byte[] cmdData, out string errMsg))
            {
                Log.WriteLine(errMsg);
                return false;
            }

            // A reply that carries another address or another command code is rejected as an
            // answer to a different request.
            if (addr != responseAddr || cmdCode != responseCmdCode)
            {
                Log.WriteLine("Ошибка: полученный ответ не соответствует запросу!");
                return false;
            }

            // These defaults stay in place for command codes that only yield text. Their tagIndex
            // is -1, so the zero value is never stored.
            double val = 0.0;
            int cnlStatus = 0;
            string logText = "";

            switch (cmdCode)
            {
                // Informational and parameter commands produce text, not a tag value. That text
                // goes to the command result file and also to the log below.
                case HostLink.Version:
                    result = HostLink.DecodeVersion(cmdData, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.Copyright:
                    result = HostLink.DecodeCopyright(cmdData, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.ParamVal:
                    result = HostLink.DecodeParamVal(cmdData, ptNum, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.SetParamVal:
                    result = HostLink.DecodeSetParamResult(cmdData, ptNum, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.OilLevel:
                    result = HostLink.DecodeDataOfLength4(cmdData, out val, out cnlStatus, out logText);
                    break;
                case HostLink.WaterLevel:
                    result = HostLink.DecodeDataOfLength4(cmdData, out val, out cnlStatus, out logText);
                    break;
                case HostLink.ProdTemp:
                    // The ProdTemp reply also carries the probe count. The count is stored in the
                    // TermCnt tag with the same status as the average temperature.
                    result = HostLink.DecodeDataOfLength4WithSign(cmdData, out val, out cnlStatus, out termCnt, out logText);
                    DeviceData.Set((int)TagIndex.TermCnt, termCnt, cnlStatus);
                    break;
                case HostLink.ProdTemp1:
                    result = HostLink.DecodeDataOfLength5WithSign(cmdData, ptNum, out val, out cnlStatus, out logText);
                    break;
                case HostLink.ProdDens:
                    // This reply and the CalcDens reply both update densCnt, which sets how many
                    // per-refractometer density and temperature requests follow.
                    result = HostLink.DecodeDataOfLength4(cmdData, out val, out cnlStatus, out densCnt, out logText);
                    DeviceData.Set((int)TagIndex.DensCnt, densCnt, cnlStatus);
                    break;
                case HostLink.CalcDens:
                    result = HostLink.DecodeDataOfLength4(cmdData, out val, out cnlStatus, out densCnt, out logText);
                    DeviceData.Set((int)TagIndex.DensCnt, densCnt, cnlStatus);
                    break;
                case HostLink.ProdDens1:
                    result = HostLink.DecodeDataOfLength5(cmdData, ptNum, out val, out cnlStatus, out logText);
                    break;
                case HostLink.DeviceStatus:
                    result = HostLink.DecodeDeviceStatus(cmdData, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.SensorConfig:
                    result = HostLink.DecodeSensorConfig(cmdData, out logText);
                    WriteCmdResult(logText);
                    break;
                case HostLink.LayerSep:
                    // The LayerSep decoder returns no status, so the status is set to 1 here by
                    // hand.
                    result = HostLink.DecodeDataOfLength3(cmdData, ptNum, out val, out logText);
                    cnlStatus = 1;
                    break;
                case HostLink.DensTemp1:
                    result = HostLink.DecodeDataOfLength5WithSign(cmdData, ptNum, out val, out cnlStatus, out logText);
                    break;
                case HostLink.OilVolume:
                    result = HostLink.DecodeDataOfLength6(cmdData, out val, out cnlStatus, out logText);
                    break;
                case HostLink.OilMass:
                    result = HostLink.DecodeDataOfLength6(cmdData, out val, out cnlStatus, out logText);
                    break;
            }

            // Only polling packages have a tag index, so command replies skip this block.
            if (tagIndex >= 0)
            {
                // With IgnoreErrors on, a status of zero or below is raised to 1, the status
                // LayerSep values always get. For example, a status of -1 becomes 1.
                if (ignoreErrors && cnlStatus <= 0)
                    cnlStatus = 1;

                DeviceData.Set(tagIndex, val, cnlStatus);
            }

            if (!string.IsNullOrEmpty(logText))
                Log.WriteLine(logText);

            // A false result from a field decoder still leaves the value set above. If every
            // attempt fails this way, Request then invalidates the tags.
            return result;
        }

        /// <summary>
        /// Сделать теги недостоверными
        /// </summary>
        private void InvalidateTags(byte cmdCode, byte ptNum)
        {
            // Maps a failed request to the tags it would have set. Per-sensor commands use ptNum
            // to pick the tag, and command codes not listed here change nothing.
            switch (cmdCode)
            {
                case HostLink.OilLevel:
                    DeviceData.Invalidate((int)TagIndex.OilLevel);
                    break;
                case HostLink.WaterLevel:
                    DeviceData.Invalidate((int)TagIndex.WaterLevel);
                    break;
                case HostLink.ProdTemp:
                    DeviceData.Invalidate((int)TagIndex.TermCnt);
                    DeviceData.Invalidate((int)TagIndex.ProdTemp_Avg);
                    break;
                case HostLink.ProdTemp1:
                    // Sensor numbers are 1-based, so ptNum 1 maps to ProdTemp1 itself.
                    DeviceData.Invalidate((int)TagIndex.ProdTemp1 + ptNum - 1);
                    break;
                case HostLink.ProdDens:
                    DeviceData.Invalidate((int)TagIndex.DensCnt);
                    DeviceData.Invalidate((int)TagIndex.ProdDens_Avg);
                    break;
                case HostLink.CalcDens:
                    DeviceData.Invalidate((int)TagIndex.DensCnt);
                    DeviceData.Invalidate((int)TagIndex.CalcDens);
                    break;
                case HostLink.ProdDens1:
                    DeviceData.Invalidate((int)TagIndex.ProdDens1 + ptNum - 1);
                    break;
                case HostLink.DensTemp1:
                    DeviceData.Invalidate((int)TagIndex.DensTemp1 + ptNum - 1);
                    break;
                case HostLink.OilVolume:
                    DeviceData.Invalidate((int)TagIndex.OilVolume);
                    break;
                case HostLink.LayerSep:
                    DeviceData.Invalidate((int)TagIndex.LayerSep1 + ptNum - 1);
                    break;
                case HostLink.OilMass:
                    DeviceData.Invalidate((int)TagIndex.OilMass);
                    break;
            }
        }

        /// <summary>
        /// Отправить запрос и получить ответ КП
        /// </summary>
        private void Request(Package package)
        {
            // If an earlier request has failed, no new frame is sent. Control goes straight to
            // invalidating this package's tags below.
            if (LastRequestOK)
            {
                // A skipped tag returns before any invalidation, so its value is left as it was
                // and LastRequestOK stays true.
                if (skippedTags != null && skippedTags.Contains(package.TagIndex))
                {
                    Log.WriteLine(package.Descr + " отключен (сигнал " + (package.TagIndex + 1) + ")");
                    return;
                }

                // The flag is cleared first, so only a successfully decoded reply in one of the
                // attempts sets it back.
                LastRequestOK = false;

                // Attempts repeat under RequestNeeded, with i counting the attempts.
                for (int i = 0; RequestNeeded(ref i); i++)
                {
                    Log.WriteLine(package.Descr);
                    Connection.Write(package.Buffer, 0, package.Buffer.Length);

                    // The read ends at the 0x0D stop byte, at InBufLength bytes or at the polling
                    // timeout. inBufLen records how many bytes arrived.
                    inBufLen = Connection.Read(inBuf, 0, InBufLength,
                        PollingOptions.Timeout, StopCond, out _);

                    if (DecodeResponse(package.CmdCode, package.PtNum, package.TagIndex))
                        LastRequestOK = true;

                    FinishRequest();
                }
            }

            // This runs both when every attempt failed and when an earlier failure blocked
            // sending.
            if (!LastRequestOK)
            {
                InvalidateTags(package.CmdCode, package.PtNum);
            }
        }

        /// <summary>
        /// Записать результат команды в файл
        /// </summary>
        private void WriteCmdResult(string cmdResult)
        {
            // The file is rewritten with only the latest result. Write errors are logged and not
            // thrown, so decoding still goes on.
            try
            {
                File.WriteAllText(cmdResultFileName, cmdResult, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Log.WriteLine("Ошибка при записи результата команды: " + ex.Message);
            }
        }


        /// <summary>
        /// Действия, выполняемые после создания линии связи
        /// </summary>
        public override void OnCommLineStart()
        {
            // The broadcast branch builds only the broadcast package. It leaves the polling
            // packages, IgnoreErrors and Skip= unset.
            if (broadcastMode)
            {
                InitBroadcastPackage();
            }
            else
            {
                InitPackages();
                ignoreErrors = LineContext.LineConfig.CustomOptions.GetValueAsBool("IgnoreErrors", false);

                // определение сигналов, для которых нужно выполнить пропуск опроса
                int skipInd = PollingOptions.CmdLine.IndexOf("Skip=", StringComparison.OrdinalIgnoreCase);

                // Everything after "Skip=" in the command line is handed to ScadaUtils.ParseRange.
                if (skipInd >= 0 &&
                    ScadaUtils.ParseRange(PollingOptions.CmdLine.Substring(skipInd + 5),
                    true, true, out IList<int> skippedArr))
                {
                    // Skip= uses 1-based tag numbers, so each one becomes a zero-based tag index
                    // here. Tag number 3 becomes index 2. The same offset is added back in
                    // Request's log line.
                    skippedTags = new HashSet<int>(skippedArr.Select(n => n - 1));
                }
            }
        }

        /// <summary>
        /// Действия, выполняемые после установки соединения
        /// </summary>
        public override void OnConnectionSet()
        {
            if (Connection != null)
            {
                Connection.ProtocolFormat = ProtocolFormat.Hex;
            }
        }

        /// <summary>
        /// Выполнить инициализацию тегов КП
        /// </summary>
        public override void InitDeviceTags()
        {
            // A broadcast device gets no tags, which matches DecodeResponse never running in that
            // mode.
            if (!broadcastMode)
            {
                foreach (CnlPrototypeGroup group in CnlPrototypeFactory.GetGroups())
                {
                    DeviceTags.AddGroup(group.ToTagGroup());
                }
            }
        }

        /// <summary>
        /// Сеанс опроса
        /// </summary>
        public override void Session()
        {
            base.Session();

            if (broadcastMode)
            {
                // Broadcast mode writes the frame and waits for no reply.
                Log.WriteLine(broadcastPackage.Descr);
                Connection.Write(broadcastPackage.Buffer, 0, broadcastPackage.Buffer.Length);
                FinishRequest();
            }
            else
            {
                // The order matters here. ProdTemp must come before the ProdTemp1 loop because its
                // reply sets termCnt. ProdDens and CalcDens must come before the ProdDens1 and
                // DensTemp1 loops because they set densCnt.
                Request(packages[HostLink.OilLevel]);
                Request(packages[HostLink.WaterLevel]);
                Request(packages[HostLink.ProdTemp]);

                // The probe count is capped at the array size. A termCnt of 10 still sends only 8
                // requests.
                for (byte i = 0; i < Math.Min(termCnt, DeviceConst.MaxTermCnt); i++)
                    Request(prodTempPackages[i]);

                // Sensors above the reported count are invalidated so old values do not remain.
                // With termCnt 5, sensors 6 to 8 are invalidated.
                for (byte i = (byte)(termCnt + 1); i <= DeviceConst.MaxTermCnt; i++)
                    InvalidateTags(HostLink.ProdTemp1, i);

                Request(packages[HostLink.ProdDens]);
                Request(packages[HostLink.CalcDens]);

                for (byte i = 0; i < Math.Min(densCnt, DeviceConst.MaxDensCnt); i++)
                    Request(prodDensPackages[i]);

                for (byte i = (byte)(densCnt + 1); i <= DeviceConst.MaxDensCnt; i++)
                    InvalidateTags(HostLink.ProdDens1, i);

                // All four layer-boundary requests are sent every session, whatever the sensor
                // counts are.
                for (byte i = 0; i < DeviceConst.MaxLayerCnt; i++)
                    Request(layerSepPackages[i]);

                // This loop uses the same densCnt as the ProdDens1 loop, one temperature request
                // per refractometer.
                for (byte i = 0; i < Math.Min(densCnt, DeviceConst.MaxDensCnt); i++)
                    Request(densTempPackages[i]);

                for (byte i = (byte)(densCnt + 1); i <= DeviceConst.MaxDensCnt; i++)
                    InvalidateTags(HostLink.DensTemp1, i);

                Request(packages[HostLink.OilVolume]);
                Request(packages[HostLink.OilMass]);
            }

            FinishSession();
        }

        /// <summary>
        /// Отправить команду ТУ
        /// </summary>
        public override void SendCommand(TeleCommand cmd)
        {
            base.SendCommand(cmd);

            // The command number is used as the HostLink command code. The first data byte, or 0
            // when there is no data, serves as the sensor or parameter number.
            byte cmdCode = (byte)cmd.CmdNum;
            byte ptNum = cmd.CmdData != null && cmd.CmdData.Length > 0 ? cmd.CmdData[0] : (byte)0;
            // Only ParamVal and SetParamVal get a formatted description, built from the parameter
            // name. Other commands log an empty description.
            string parName = cmdCode == HostLink.ParamVal || cmdCode == HostLink.SetParamVal 
                ? string.Format(HostLink.GetReqDescr(cmdCode), HostLink.GetParamName(ptNum))
                : "";

            // The whole CmdData array is encoded into the frame. The reply follows the same retry
            // and decode path as polling and writes its text to the command result file.
            Request(new Package(cmdCode, ptNum, HostLink.EncodePackage(addr, cmdCode, cmd.CmdData), parName));
            FinishCommand();
        }
    }
}
