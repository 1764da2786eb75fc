/*
 * Lets an operator pick a controller command from a fixed list, send it as a TeleCommand through
 * the agent client, and then poll for the device's answer. Read sends the row's read code, with
 * the parameter code as the only data byte. Write first opens FrmParamVal and then sends the
 * parameter code followed by the entered bytes. After sending, the list and buttons are locked and
 * a one-second timer reads the command result file, holding the client's SyncRoot for both sending
 * and reading. A result, a read error or the break button ends the waiting and re-enables the
 * controls, and every message is appended to the result box with a local timestamp.
 */
using Scada.Agent;
using Scada.Data.Models;
using Scada.Forms;
using Scada.Protocol;
using System.Collections;
using System.Text;

namespace Scada.Comm.Drivers.DrvIgla.View.Forms
{
    /// <summary>
    /// The form provides controlling the device.
    /// </summary>
    public partial class FrmControl : Form
    {
        /// <summary>
        /// Formatted with the device number on load, replacing the title set in the designer.
        /// </summary>
        private const string TitleFormat = "Управление устройством {0} - СИ ИГЛА";

        private readonly int deviceNum;                  // the device number
        private readonly IAgentClient agentClient;       // the Agent service client
        private readonly RelativePath cmdResultPath;     // the relative path of the file containing the command result

        /// <summary>
        /// Reset to the current UTC time whenever a command is sent, and passed by reference to
        /// ReadTextFile on every poll, so the poll works from this command's send time.
        /// </summary>
        private DateTime cmdResultFileAge; // the command result file age
        /// <summary>
        /// True between StartWaitingResult and StopWaitingResult; the timer handler re-arms itself
        /// only while this stays true.
        /// </summary>
        private bool isWaiting;            // waiting command result


        /// <summary>
        /// Prevents a default instance of the <see cref="FrmControl"/> class from being created.
        /// </summary>
        private FrmControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FrmControl"/> class.
        /// </summary>
        public FrmControl(int deviceNum, IAgentClient agentClient) : this()
        {
            this.deviceNum = deviceNum;
            this.agentClient = agentClient;
            // Built once from the device number, so each device's form polls its own result file
            // in the Comm log folder.
            cmdResultPath = new RelativePath(TopFolder.Comm, AppFolder.Log, DriverUtils.GetCmdResultFileName(deviceNum));
            
            cmdResultFileAge = DateTime.MinValue;
            isWaiting = false;
        }


        // инициализировать список команд cbCmd
        private void InitCommandList()
        {
            // This array is the combo box's data source, so order matters: index 0 is the prompt,
            // and rows with a zero read code are group headers that the selection and drawing
            // handlers treat specially. Information rows have only a read code, so they can be
            // read but never written. The 0x91 row has a zero write code, so only its Read button
            // is ever enabled.
            CmdItem[] items = {
              new CmdItem(0, 0, 0, "<Выберите команду>"),
              new CmdItem(0, 0, 0, "Чтение и запись параметров контроллера:"),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x01, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x02, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x03, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x04, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x05, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x06, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x07, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x08, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x09, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x0A, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x0B, ", мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x81,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x82,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x83,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x84,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x85,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x86,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x87,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x88,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x89,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x8A,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x8B,  "", ParamValType.Hex8bytes),
              new CmdItem(HostLink.ParamVal, HostLink.SetParamVal, 0x90,  ", 0.1 мм", ParamValType.Dec2bytes),
              new CmdItem(HostLink.ParamVal, 0, 0x91, ", 15.625 мм – АЗС, 32.25 мм - НБ", ParamValType.Dec2bytes),
              new CmdItem(0, 0, 0, "Запрос информации:"),
              new CmdItem(HostLink.Version, 0, 0, "    Версия ПО"),
              new CmdItem(HostLink.Copyright, 0, 0, "    Копирайт"),
              new CmdItem(HostLink.DeviceStatus, 0, 0, "    Статус контроллера"),
              new CmdItem(HostLink.SensorConfig, 0, 0, "    Конфигурация датчиков")
            };

            // Selecting index 0 raises SelectedIndexChanged, and the prompt row's zero codes leave
            // both buttons disabled.
            cbCmd.DataSource = items;
            cbCmd.SelectedIndex = 0;
        }

        // проверить наличие Агента
        private bool CheckAgentAvailable()
        {
            // A null client is the only case treated as unavailable; the message replaces the
            // result text instead of being appended to it.
            if (agentClient == null)
            {
                txtResult.Text = "Отправка команд невозможна, т.к. Агент недоступен.";
                return false;
            }

            return true;
        }

        // установить доступность элементов управления для чтения и записи
        private void SetReadWriteEnabled()
        {
            // The buttons follow the selected row's codes: a header or the prompt (all codes 0)
            // disables both, and an information row enables only Read.
            if (CheckAgentAvailable() && cbCmd.SelectedItem is CmdItem item)
            {
                btnRead.Enabled = item.ReadCmdCode > 0;
                btnWrite.Enabled = item.WriteCmdCode > 0;
            }
            else
            {
                DisableReadWrite();
            }
        }

        // запретить элементам управления чтение и запись
        private void DisableReadWrite()
        {
            btnRead.Enabled = false;
            btnWrite.Enabled = false;
        }

        // отправить команду телеуправления
        private void SendCommand(TeleCommand cmd)
        {
            if (!CheckAgentAvailable())
                return;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Set before the box is cleared and the command goes out, so the first poll starts
                // from this command's time rather than from a previous result's.
                cmdResultFileAge = DateTime.UtcNow;
                txtResult.Text = "";

                // The timer's background read takes the same lock, so a poll never overlaps a send
                // on the shared client.
                lock (agentClient.SyncRoot)
                {
                    agentClient.SendCommand(ServiceApp.Comm, cmd);
                    AppendResult("Команда отправлена. Ожидание результата...");
                    // Reached only if the send did not throw; on an exception, waiting never
                    // starts and the list and buttons stay usable alongside the error text.
                    StartWaitingResult();
                }
            }
            catch (Exception ex)
            {
                AppendResult("Ошибка при отправке команды:" + Environment.NewLine + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // начать ожидание результата команды
        private void StartWaitingResult()
        {
            // The list and both buttons stay off until StopWaitingResult, so a second command
            // cannot be sent while one is pending.
            cbCmd.Enabled = false;
            btnBreak.Visible = true;
            DisableReadWrite();

            isWaiting = true;
            // The interval is set to 1000 ms on load, so the result file is polled once a second.
            tmrRefresh.Enabled = true;
        }

        // остановить ожидание результата команды
        private void StopWaitingResult()
        {
            isWaiting = false;
            tmrRefresh.Enabled = false;

            cbCmd.Enabled = true;
            btnBreak.Visible = false;
            // Recomputes the buttons from the current row instead of simply enabling both.
            SetReadWriteEnabled();
        }

        // добавить строки в текстовое поле
        private void AppendResult(string firstLine, ICollection<string> otherLines = null)
        {
            // Rebuilds the whole text each time, so the box keeps every message since SendCommand
            // cleared it. Only the first line gets a timestamp; the otherLines, such as the
            // device's answer, are added as they are.
            StringBuilder sbText = new StringBuilder(txtResult.Text);
            sbText.Append(ScadaUtils.ToLocalizedTimeString(DateTime.Now)).Append(' ').AppendLine(firstLine);

            if (otherLines != null)
            {
                foreach (string line in otherLines)
                {
                    sbText.AppendLine(line);
                }
            }

            txtResult.Text = sbText.ToString();
        }


        // при загрузке формы
        private void FrmControl_Load(object sender, EventArgs e)
        {
            Text = string.Format(TitleFormat, deviceNum);
            InitCommandList();
            tmrRefresh.Interval = 1000;
        }

        // при закрытии формы
        private void FrmControl_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Turns the timer off so that no poll runs after the form has closed.
            StopWaitingResult();
        }

        // отрисовать элемент списка
        private void cbCmd_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index 0, the prompt, also has a zero read code but is drawn in the normal font; only
            // the later zero-code rows are shown bold.
            CmdItem item = (CmdItem)cbCmd.Items[e.Index];
            // draw a background color
            e.DrawBackground();
            // set the font style to bold if the command code is 0 (for group names)
            Font font = item.ReadCmdCode > 0 || e.Index == 0 ? e.Font :
                new Font(e.Font, FontStyle.Bold);
            // draw a text
            e.Graphics.DrawString(
                item.Name, font, SystemBrushes.WindowText, e.Bounds, StringFormat.GenericDefault);
            // release the bold font made for this item
            if (font != e.Font)
                font.Dispose();
            // draw focus rectangle if items is focused
            e.DrawFocusRectangle();
        }

        // при выборе варианта списка
        private void cbCmd_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // When a header is picked from the open list, the selection moves to the next row,
            // which is always a command here because every header in the list is followed by one.
            if (cbCmd.SelectedItem is CmdItem item && // group is selected
                item.ReadCmdCode == 0 && cbCmd.DroppedDown &&
                1 <= cbCmd.SelectedIndex && cbCmd.SelectedIndex < cbCmd.Items.Count)
            {
                // скорректировать выбор требуемого варианта, чтобы не выбирался заголовок
                cbCmd.SelectedIndex++;
            }
        }

        // при изменении выбора в списке
        private void cbCmd_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReadWriteEnabled();
        }

        // обработать нажатие кнопки "Считать"
        private void btnRead_Click(object sender, EventArgs e)
        {
            if (cbCmd.SelectedItem is CmdItem item)
            {
                TeleCommand cmd = new TeleCommand
                {
                    DeviceNum = deviceNum,
                    CmdNum = item.ReadCmdCode
                };

                // Example: the 0x01 parameter row sends read code 0x03 with data [0x01], while
                // "Версия ПО" sends 0x01 with no data.
                if (item.ParamCode > 0)
                {
                    cmd.CmdData = [item.ParamCode];
                }

                SendCommand(cmd);
            }
        }

        // обработать нажатие кнопки "Записать"
        private void btnWrite_Click(object sender, EventArgs e)
        {
            // Rows whose ParamValType is None, meaning headers and information rows, never open
            // the dialog.
            if (cbCmd.SelectedItem is CmdItem item && item.ParamValType != 0)
            {
                using FrmParamVal frmParamVal = new FrmParamVal(item.Name, item.ParamValType);
                if (frmParamVal.ShowDialog() == DialogResult.OK)
                {
                    TeleCommand cmd = new TeleCommand
                    {
                        DeviceNum = deviceNum,
                        CmdNum = item.WriteCmdCode,
                        CmdData = new byte[1 + frmParamVal.ParamVal.Length]
                    };

                    // The data is the parameter code followed by the value; for example, Dec2bytes
                    // 1000 gives [ParamCode, 3, 232], three bytes, and Hex8bytes always gives
                    // nine.
                    cmd.CmdData[0] = item.ParamCode;
                    frmParamVal.ParamVal.CopyTo(cmd.CmdData, 1);

                    SendCommand(cmd);
                }
            }
        }

        // обработать нажатие кнопки "Прервать ожидание"
        private void btnBreak_Click(object sender, EventArgs e)
        {
            // Only the polling stops; the command already sent stays sent, and any later result
            // file is not read unless a new command starts waiting again.
            StopWaitingResult();
            AppendResult("Ожиданиие прервано");
        }

        // проверка наличия файла с результатом команды
        private async void tmrRefresh_Tick(object sender, EventArgs e)
        {
            // The timer is off during the read so that ticks cannot pile up while the background
            // read is slow.
            tmrRefresh.Enabled = false;

            ICollection<string> result = null;
            string errMsg = null;

            // The background task only reads; the controls are touched after the await, on the
            // form's thread.
            bool received = await Task.Run(() =>
            {
                try
                {
                    lock (agentClient.SyncRoot)
                    {
                        // A true return counts as the answer having arrived, so its lines are
                        // appended and the waiting ends.
                        return agentClient.ReadTextFile(cmdResultPath, ref cmdResultFileAge, out result);
                    }
                }
                catch (FileNotFoundException)
                {
                    // файл может отсутствовать, если устройство не выполняет запросы
                }
                catch (Exception ex)
                {
                    // Any error other than a missing file ends the waiting, so a failing agent is
                    // not polled again and again.
                    errMsg = ex.Message;
                }

                return false;
            });

            if (received)
            {
                AppendResult("Получен результат от устройства:", result);
                StopWaitingResult();
            }
            else if (errMsg != null)
            {
                AppendResult("Ошибка при приёме результата команды:\r\n" + errMsg);
                StopWaitingResult();
            }

            // This becomes false if the result or an error above finished the waiting, or if break
            // was pressed during the read.
            if (isWaiting)
                tmrRefresh.Enabled = true;
        }


        // команда устройства
        private readonly struct CmdItem
        {
            // создаёт новый экземпляр структуры
            public CmdItem(byte readCmdCode, byte writeCmdCode, byte paramCode, string nameOrUnit, ParamValType paramValType = ParamValType.None)
            {
                ReadCmdCode = readCmdCode;
                WriteCmdCode = writeCmdCode;
                // Example: the information row (HostLink.Version, 0, 0, "    Версия ПО") has a
                // nonzero read code, so it gets four more spaces, giving eight leading spaces.
                // Header rows get none, and parameter rows get four spaces plus
                // HostLink.GetParamName(paramCode) plus the unit text. FrmParamVal trims this name
                // for its label.
                Name = (readCmdCode == 0 && writeCmdCode == 0 ? "" : "    ") + (paramCode == 0 ? "" : HostLink.GetParamName(paramCode)) + nameOrUnit;
                ParamCode = paramCode;
                
                ParamValType = paramValType;
            }

            // код команды чтения
            public byte ReadCmdCode { get; }
            // код команды записи
            public byte WriteCmdCode { get; }
            // код параметра
            public byte ParamCode { get; }
            // наименование команды с указанием единицы измерения или интерпретации
            public string Name { get; }
            // тип значения параметра (число или массив в 16-й)
            public ParamValType ParamValType { get; }
        }

    }
}
