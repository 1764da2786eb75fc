/*
 * Receives packets pushed by Azimuth controllers over a slave channel, decodes their navigation
 * reports and writes them into device tags, both as current values and as timestamped history
 * slices. OnCommLineStart must run first: it shares one options object across the line and picks a
 * GSM or WiFi parser and the expected device identifier. ReceiveIncomingRequest is called on
 * whichever device instance holds the connection. It reads the header and body into that
 * instance's buffer, finds the target device by the header's identifier, and hands the parsed
 * blocks to the target's ProcessBlockData. It then acknowledges the packet and updates the
 * target's statistics. Session runs periodically and uses LastSessionTime, which CalculateStats
 * sets on each packet, to decide whether the link is alive and to invalidate stale tags.
 */
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Comm.Drivers.DrvAzimuth.Protocol;
using Scada.Comm.Lang;
using Scada.Data.Models;
using Scada.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scada.Comm.Drivers.DrvAzimuth51Pro.Logic;

/// <summary>
/// Device logic of the Azimuth 51Pro device.
/// <para>Логика работы контроллера Азимут 51 Pro.</para>
/// </summary>
/// <remarks>
/// In the constructor, it is necessary to add a device tags to the «DeviceTags» collection.
/// <para>В конструкторе необходимо добавить теги КП в коллекцию «DeviceTags».</para>
/// </remarks>
internal class DevAzimuth51ProLogic : DeviceLogic
{
    /// <summary>
    /// Размер входного буфера обмена
    /// </summary>
    /// <remarks>по наблюдениям пакеты от контроллера не превышают 1500 байтов</remarks>
    private const int InBufLength = 2000;

    /// <summary>
    /// Входной буфер обмена
    /// </summary>
    private readonly byte[] inBuf;

    /// <summary>
    /// Время записи данных в тег КП
    /// </summary>
    private readonly Dictionary<string, DateTime> tagWriteTimes;


    /// <summary>
    /// Параметры линии связи
    /// </summary>
    private AzimuthLineOptions lineOptions;

    /// <summary>
    /// Парсер отчетов оборудования Азимут
    /// </summary>
    private ParserAzimuth parser;
    
    /// <summary>
    /// Идентификатор устройства
    /// </summary>
    /// <remarks>содержит строку для WiFi-соединения или десятичное число в строковом представлении для GSM-соединения</remarks>
    private string deviceId;
    
    /// <summary>
    /// Признак наличия связи
    /// </summary>
    /// <remarks>Отбрасывание признака эквивалентно потере связи из-за таймаута</remarks>
    private bool alive;

    /// <summary>
    /// Конструктор
    /// </summary>
    public DevAzimuth51ProLogic(ICommContext commContext, ILineContext lineContext, DeviceConfig deviceConfig)
        : base(commContext, lineContext, deviceConfig)
    {
        // личные переменные класса
        ConnectionRequired = false; // драйвер сам управляет подключением сокет
        // One buffer per instance holds first the header and then the message body, and its length
        // caps the MsgLen that will be accepted.
        inBuf = new byte[InBufLength];
        // Records, per tag code, the last time RetrieveCurData wrote a value, so
        // InvalidateOutdatedTags can find values older than CurDataAge.
        tagWriteTimes = [];
        // Options and parser stay null until OnCommLineStart runs, and every method that reads
        // them depends on that call order.
        lineOptions = null;
        parser = null;
        deviceId = "";
        // Starting false means Session neither logs nor invalidates before the first packet has
        // ever been seen.
        alive = false;
    }

    /// <summary>
    /// Является ли протокол обмена ГСМ
    /// </summary>
    /// <remarks>иначе — WiFi</remarks>
    private bool IsGsmProtocol => lineOptions?.ProtocolType == ProtocolType.GSM;


    /// <summary>
    /// Отправить подтверждающее сообщение
    /// </summary>
    private void SendAckMessage(Connection conn, PacketHeader packetHeader, byte repCrc16H = 0, byte repCrc16L = 0)
    {
        Log.WriteLine("Отправка подтверждения");

        // The ack is built from the received header plus the two CRC bytes produced by
        // ValidateMessageData; empty packets pass zeros instead.
        byte[] ackRequest = ParserAzimuth.GetAckMessage(packetHeader, repCrc16H, repCrc16L);
        conn.Write(ackRequest, 0, ackRequest.Length, ProtocolFormat.String, out string logText);
        Log.WriteLine(logText);
    }

    /// <summary>
    /// Обработать полученные данные отчетов
    /// </summary>
    private void ProcessBlockData(List<BlockData> blockDataList)
    {
        // An exception from report conversion or tag writes stops the rest of this batch but is
        // only logged, so ReceiveIncomingRequest still goes on to send the ack.
        try
        {
            // формирование списка отчетов
            List<NavReport> navReportList = blockDataList
                .SelectMany(block => block.ToNavReports())
                .OrderBy(report => report)
                .ToList();

            // вывод распарсенных данных в лог
            if (lineOptions.LogParsedData)
            {
                // Reports are logged after sorting, so the log shows them in the same order in
                // which they are applied to tags.
                foreach (NavReport navReport in navReportList)
                {
                    Log.WriteLine(navReport.ToJson());
                }
            }

            // обработка каждого навигационного отчета
            foreach (NavReport navReport in navReportList)
            {
                // Age is taken from the report's own timestamp against UtcNow; a report dated
                // ahead of the clock has negative age and passes both checks below.
                TimeSpan dataAge = DateTime.UtcNow - navReport.DateTime;

                // The two limits use different units: CurDataAge is in seconds and MaxDataAge is
                // in days. With CurDataAge 60 and MaxDataAge 7, a report 30 s old updates both the
                // current tags and history. A report 2 minutes old goes only to history, and one
                // 10 days old is dropped.
                if (dataAge.TotalSeconds <= lineOptions.CurDataAge)
                    RetrieveCurData(navReport);

                if (dataAge.TotalDays <= lineOptions.MaxDataAge)
                    RetrieveHistData(navReport);
            }
        }
        catch (Exception ex)
        {
            Log.WriteLine("Ошибка при обработке данных блоков: " + ex.Message);
        }
    }

    /// <summary>
    /// Извлечь текущие данные из навигационного отчета
    /// </summary>
    private void RetrieveCurData(NavReport navReport)
    {
        // One timestamp serves the whole report, so every tag written from it shares the same
        // write time.
        DateTime utcNow = DateTime.UtcNow;

        // установка данных в тег КП в случае валидности данных
        void SetTagData(string tagCode, double val)
        {
            // NaN marks a missing reading. The tag then keeps its previous value and write time,
            // so InvalidateOutdatedTags can later invalidate it once it exceeds CurDataAge.
            if (!double.IsNaN(val))
            {
                DeviceData.Set(tagCode, val);
                tagWriteTimes[tagCode] = utcNow;
            }
        }

        // The report time is stored as an OLE Automation date, a double, because tag values are
        // doubles.
        SetTagData(TagCode.DateTime, navReport.DateTime.ToOADate());
        SetTagData(TagCode.Latitude, navReport.Latitude);
        SetTagData(TagCode.Longitude, navReport.Longitude);
        SetTagData(TagCode.Speed, navReport.Speed);
        SetTagData(TagCode.Height, navReport.Height);
        SetTagData(TagCode.Bearing, navReport.Bearing);

        // These tag codes must match the ones created in InitDeviceTags.
        for (int i = 0; i < NavReport.FlagCount; i++)
            SetTagData(TagCode.GetFlagCode(i), navReport.Flags[i]);

        for (int i = 0; i < NavReport.AnalogCount; i++)
            SetTagData(TagCode.GetAnalogCode(i), navReport.AnalogInputs[i]);

        for (int i = 0; i < NavReport.CounterCount; i++)
            SetTagData(TagCode.GetCounterCode(i), navReport.Counters[i]);

        for (int i = 0; i < NavReport.FuelSensorCount; i++)
            SetTagData(TagCode.GetFuelCode(i), navReport.FuelLevels[i]);

        for (int i = 0; i < NavReport.TempSensorCount; i++)
            SetTagData(TagCode.GetTemperatureCode(i), navReport.Temperatures[i]);

        // CAN values go through the same NaN filter, so a report without CAN data leaves those
        // tags untouched.
        SetTagData(TagCode.CAN.WorkTime, navReport.CanValues.WorkTime);
        SetTagData(TagCode.CAN.FuelCons, navReport.CanValues.FuelCons);
        SetTagData(TagCode.CAN.FuelLevel, navReport.CanValues.FuelLevel);
        SetTagData(TagCode.CAN.EngineTemp, navReport.CanValues.EngineTemp);
        SetTagData(TagCode.CAN.Kilometerage, navReport.CanValues.Kilometerage);
        SetTagData(TagCode.CAN.Flags, navReport.CanValues.Flags);
    }

    /// <summary>
    /// Извлечь исторические данные из навигационного отчета
    /// </summary>
    private void RetrieveHistData(NavReport navReport)
    {
        // Both lists grow in step, so index i of tags pairs with index i of tagData in the slice.
        List<DeviceTag> tags = new(DeviceTags.Count);
        List<CnlData> tagData = new(DeviceTags.Count);

        // добавление данных в срез, если данные являются валидными
        void AddTagData(string tagCode, double val)
        {
            if (!double.IsNaN(val))
            {
                // The indexer lookup requires that this tag code was created in InitDeviceTags.
                tags.Add(DeviceTags[tagCode]);
                tagData.Add(new CnlData(val, 1));
            }
        }

        AddTagData(TagCode.DateTime, navReport.DateTime.ToOADate());
        AddTagData(TagCode.Latitude, navReport.Latitude);
        AddTagData(TagCode.Longitude, navReport.Longitude);
        AddTagData(TagCode.Speed, navReport.Speed);
        AddTagData(TagCode.Height, navReport.Height);
        AddTagData(TagCode.Bearing, navReport.Bearing);

        for (int i = 0; i < NavReport.FlagCount; i++)
            AddTagData(TagCode.GetFlagCode(i), navReport.Flags[i]);

        for (int i = 0; i < NavReport.AnalogCount; i++)
            AddTagData(TagCode.GetAnalogCode(i), navReport.AnalogInputs[i]);

        for (int i = 0; i < NavReport.CounterCount; i++)
            AddTagData(TagCode.GetCounterCode(i), navReport.Counters[i]);

        for (int i = 0; i < NavReport.FuelSensorCount; i++)
            AddTagData(TagCode.GetFuelCode(i), navReport.FuelLevels[i]);

        for (int i = 0; i < NavReport.TempSensorCount; i++)
            AddTagData(TagCode.GetTemperatureCode(i), navReport.Temperatures[i]);

        AddTagData(TagCode.CAN.WorkTime, navReport.CanValues.WorkTime);
        AddTagData(TagCode.CAN.FuelCons, navReport.CanValues.FuelCons);
        AddTagData(TagCode.CAN.FuelLevel, navReport.CanValues.FuelLevel);
        AddTagData(TagCode.CAN.EngineTemp, navReport.CanValues.EngineTemp);
        AddTagData(TagCode.CAN.Kilometerage, navReport.CanValues.Kilometerage);
        AddTagData(TagCode.CAN.Flags, navReport.CanValues.Flags);

        // The slice carries the report's time rather than the receive time, so history is stored
        // at the moment the controller recorded it; NaN readings are simply absent from the slice.
        DeviceData.EnqueueSlice(
            new DeviceSlice(navReport.DateTime, tags.ToArray(), tagData.ToArray()) {
                Descr = "Навигационный отчёт"
            });
    }


    /// <summary>
    /// Сделать устаревшие данные тегов недостоверными
    /// </summary>
    /// <remarks>данные, записанные в теги, становятся устаревшими при отсутствии связи</remarks>
    private void InvalidateOutdatedTags()
    {
        DateTime utcNow = DateTime.UtcNow;

        // Only tags ever written by RetrieveCurData are checked. With CurDataAge 60, a value
        // written 90 s ago is invalidated and one written 40 s ago is kept.
        foreach ((string tagCode, DateTime writeTime) in tagWriteTimes)
        {
            if ((utcNow - writeTime).TotalSeconds > lineOptions.CurDataAge)
                DeviceData.Invalidate(tagCode);
        }
    }

    /// <summary>
    /// Рассчитать статистику
    /// </summary>
    private void CalculateStats(bool requestOK)
    {
        // Once the line is terminating, statistics and status are left as they are.
        if (!IsTerminated)
        {
            // LastSessionTime also serves as the last-packet time that Session uses to judge
            // whether the link is alive.
            LastSessionTime = DateTime.UtcNow;
            LastRequestOK = requestOK;
            DeviceStatus = requestOK ? DeviceStatus.Normal : DeviceStatus.Error;
            DeviceStats.RequestCount++;

            if (!requestOK)
                DeviceStats.RequestErrors++;

            // для обратной совместимости 
            DeviceStats.SessionCount = DeviceStats.RequestCount;
            DeviceStats.SessionErrors = DeviceStats.RequestErrors;
        }
    }


    /// <summary>
    /// Called when the communication line has started.
    /// </summary>
    public override void OnCommLineStart()
    {
        // The first device on the line to start builds the options from the line's custom options
        // and stores them in shared data. Later devices reuse that same object, so the protocol
        // type is logged once per line.
        if (LineContext.SharedData.TryGetValueOfType("AzimuthLineOptions", out AzimuthLineOptions lineOpts))
        {
            lineOptions = lineOpts;
        }
        else
        {
            lineOptions = new AzimuthLineOptions(LineContext.LineConfig.CustomOptions);
            LineContext.SharedData["AzimuthLineOptions"] = lineOptions;
            Log.WriteInfo("Тип протокола Азимут: " + lineOptions.ProtocolType);

        }

        // парсер отчетов для линии связи
        if (IsGsmProtocol)
        {
            // Each device gets its own parser instance even though the options object is shared.
            parser = new ParserGsm();
            // For GSM the expected identifier is the numeric address in decimal form; it is later
            // compared as a string with the header's DevIdStr.
            deviceId = NumAddress.ToString();
        }
        else
        {
            parser = new ParserWifi();
            // For WiFi the string address is trimmed, so stray spaces in the configuration do not
            // break the match against the header.
            deviceId = StrAddress.Trim();
        }
    }

    /// <summary>
    /// Check whether the specified behavior is supported by the communication line.
    /// </summary>
    public override bool CheckBehaviorSupport(ChannelBehavior behavior)
    {
        // Only slave mode is supported: the controllers send their packets and the driver waits to
        // receive them.
        return behavior == ChannelBehavior.Slave;
    }

    /// <summary>
    /// Initialize DeviceTags collection.
    /// </summary>
    public override void InitDeviceTags()
    {
        // Tag groups come from the channel prototypes, which supply the tag codes that both
        // Retrieve methods look up.
        foreach (CnlPrototypeGroup group in CnlPrototypeFactory.GetGroups(false))
        {
            DeviceTags.AddGroup(group.ToTagGroup());
        }
    }

    /// <summary>
    /// Perform actions in the session.
    /// </summary>
    /// <remarks>Data communication session is controlled outside of this method.</remarks>
    public override void Session()
    {
        // A packet received within CurDataAge seconds counts as a live link. For example, with
        // CurDataAge 60 and the last packet 30 s ago, alive is set and only individual stale tags
        // are invalidated; at 90 s the else branch runs.
        if ((DateTime.UtcNow - LastSessionTime).TotalSeconds <= lineOptions.CurDataAge)
        {
            // есть связь
            alive = true;

            // отбрасывание устаревших данных
            InvalidateOutdatedTags();
        }
        else
        {
            // нет связи, которая наблюдалась ранее
            if (alive)
            {
                // Reacting only on the true-to-false transition logs and invalidates once per
                // outage rather than on every session.
                alive = false;
                Log.WriteLine();
                Log.WriteAction("Установка недостоверности текущих данных {0}", Title);

                // This invalidates all device data at once, unlike the per-tag check in the live
                // branch.
                DeviceData.Invalidate(); // установка недостоверности
                DeviceStatus = DeviceStatus.Error;
            }
        }
    }

    /// <summary>
    /// Receive data through the communication channel.
    /// </summary>
    public override void ReceiveIncomingRequest(Connection conn, IncomingRequestArgs requestArgs)
    {
        base.ReceiveIncomingRequest(conn, requestArgs);

        // Stays false unless a complete packet is read and validated, or an empty packet is
        // acknowledged; it decides HasError at the end.
        bool requestOK = false;

        // считывание заголовка пакета
        int bytesRead = conn.Read(
            inBuf, 0, parser.HeaderDataLength, PollingOptions.Timeout, ProtocolFormat.Hex, out string errMsg);
        Log.WriteLine(errMsg);

        // bytesRead is passed rather than the requested length, so the parser sees only the bytes
        // actually received.
        if (parser.TryParseHeader(inBuf, 0, bytesRead, out PacketHeader packetHeader, out errMsg))
        {
            Log.WriteLine(CommPhrases.ResponseOK);
            string msgTypeStr = AzimuthUtils.GetMessageTypeCaption(packetHeader.MsgType);

            Log.WriteLine(Locale.IsRussian ?
                "Сообщение типа {0} от контроллера {1} версии {2}" :
                "{0} message from the controller {1} version {2}",
                msgTypeStr, packetHeader.DevIdStr, packetHeader.DevVer);

            // Other message types are only logged here. Their body is still read and validated
            // below, but it is not parsed and no ack is sent for it.
            if (packetHeader.MsgType != MsgType.NavRep)
            {
                Log.WriteLine(Locale.IsRussian ?
                    "Сообщения типа {0} не поддерживаются" :
                    "Messages of type {0} are not supported",
                    msgTypeStr);
            }

            // получение объекта устройства по адресу или идентификатору
            DeviceLogic deviceLogic;

            // GSM devices are looked up by the numeric DevId and WiFi devices by the string
            // identifier.
            if (IsGsmProtocol)
                LineContext.GetDeviceByAddress(packetHeader.DevId, out deviceLogic);
            else
                LineContext.GetDeviceByAddress(packetHeader.DevIdStr, out deviceLogic);

            // The checks below reject an unknown address, a device of another logic type, and a
            // device whose own identifier differs from the header's. Only when all of them pass is
            // the device targeted and its statistics updated.
            if (deviceLogic == null)
            {
                Log.WriteLine(Locale.IsRussian ?
                    "Ошибка: устройство с адресом {0} не найдено" :
                    "Error: device with address {0} not found",
                    packetHeader.DevIdStr);
            }
            else if (deviceLogic is not DevAzimuth51ProLogic deviceAzimuthLogic)
            {
                Log.WriteLine(Locale.IsRussian ?
                    "Ошибка: недопустимый тип устройства с адресом {0}" :
                    "Error: incorrect type of device with address {0}",
                    packetHeader.DevIdStr);
            }
            else if (deviceAzimuthLogic.deviceId != packetHeader.DevIdStr)
            {
                Log.WriteLine(Locale.IsRussian ?
                    "Ошибка: пакет данных не соответствует устройству с адресом {0}" :
                    "Error: received packed does not correspond to device with address {0}",
                    deviceAzimuthLogic.deviceId);
            }
            else
            {
                // Registers the device this packet belongs to, which may be a different instance
                // from the one reading the connection.
                requestArgs.TargetDevices.Add(deviceAzimuthLogic);

                // отправка подтверждения получения пакета данных, если в нем нет данных
                if (packetHeader.MsgLen <= 0)
                {
                    Log.WriteLine(Locale.IsRussian ?
                        "Данные отчётов отсутствуют" :
                        "No report data");
                    // An empty packet is acknowledged with zero CRC bytes and counts as success.
                    SendAckMessage(conn, packetHeader);
                    requestOK = true;
                }
                else if (packetHeader.MsgLen > inBuf.Length)
                {
                    // A body larger than the 2000-byte buffer is rejected without being read, and
                    // the request counts as failed.
                    Log.WriteLine(Locale.IsRussian ?
                        "Ошибка: длина данных сообщения {0} превышает размер буфера {1}" :
                        "Error: message data length {0} exceeds buffer size {1}",
                        packetHeader.MsgLen, inBuf.Length);
                }
                else
                {
                    // чтение данных пакета
                    Log.WriteLine(Locale.IsRussian ?
                        "Чтение данных сообщения" :
                        "Read message data");
                    // The body overwrites the header at offset 0; this is harmless because the
                    // header is already decoded into packetHeader.
                    bytesRead = conn.Read(inBuf, 0, packetHeader.MsgLen, PollingOptions.Timeout, ProtocolFormat.Hex, out errMsg);
                    Log.WriteLine(errMsg);

                    // обработка полученных данных пакета
                    if (ParserAzimuth.ValidateMessageData(inBuf, 0, bytesRead, packetHeader.MsgLen,
                        out byte repCrc16H, out byte repCrc16L, out errMsg))
                    {
                        // ValidateMessageData has checked the body against MsgLen and produced the
                        // CRC bytes that are echoed back in the ack.
                        Log.WriteLine(CommPhrases.ResponseOK);

                        requestOK = true;

                        // разбор данных
                        if (packetHeader.MsgType == MsgType.NavRep)
                        {
                            if (parser.TryParseBlocks(inBuf, 0, bytesRead, out List<BlockData> blockDataList, out errMsg))
                            {
                                Log.WriteLine((Locale.IsRussian ? "Получено блоков: {0}" : "Received {0} blocks"), blockDataList.Count);
                                // Blocks are applied to the target device, not this instance, so
                                // its tags, history and options receive the data.
                                deviceAzimuthLogic.ProcessBlockData(blockDataList);
                            }
                            else
                            {
                                Log.WriteLine((Locale.IsRussian ? "Ошибка: " : "Error: ") + errMsg);
                            }

                            // The ack is sent even when block parsing fails, as long as the body
                            // passed validation.
                            SendAckMessage(conn, packetHeader, repCrc16H, repCrc16L);
                        }
                    }
                    else
                    {
                        Log.WriteLine(errMsg);
                    }
                }

                // расчёт статистики
                deviceAzimuthLogic.CalculateStats(requestOK);
            }
        }
        else
        {
            Log.WriteLine(errMsg);
        }

        // HasError reflects only this request; statistics were already updated on the target
        // device when one was found.
        requestArgs.HasError = !requestOK;
    }
}
