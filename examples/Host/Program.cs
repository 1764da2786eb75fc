// The host stand-in: plays the Communicator (mode comm) and the Administrator (mode view) for the drivers.
using Scada.Agent;
using Scada.Comm;
using Scada.Comm.Channels;
using Scada.Comm.Config;
using Scada.Comm.Devices;
using Scada.Log;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace Scada.Host
{
    /// <summary>
    /// Runs a driver as its host program does.
    /// <para>Запускает драйвер так, как это делает его программа-хост.</para>
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed to standard error after any parse failure, when Main returns 2.
        /// </summary>
        private const string Usage =
            "Host.exe comm --driver <код> (--connect <хост>:<порт> | --listen <порт>) " +
            "--device <номер>[:<числовой адрес>[:<строковый адрес>]] [--cmdline <строка>] [--timeout <мс>] [--delay <мс>] ... " +
            "[--option <ключ>=<значение>] ... [--retries <n>] [--period <мс>] [--sessions <n>] [--instance <папка>]\n" +
            "Host.exe view --driver <код> [--device <номер>[:<числовой адрес>[:<строковый адрес>]]] [--instance <папка>] [--props]\n" +
            "--cmdline, --timeout и --delay относятся к предыдущему --device, а до первого --device - ко всем.";

        /// <summary>
        /// Represents the settings given on the command line.
        /// </summary>
        private class Settings
        {
            /// <summary>
            /// Mode comes from the first argument and must be "comm" or "view"; the other fields
            /// are filled from the "--key value" pairs that follow it.
            /// </summary>
            public string Mode = "";
            public string Driver = "";
            public string Connect = "";
            /// <summary>
            /// A negative port means comm mode connects out to Connect as a master line. Zero or
            /// more means it listens, and port 0 lets the system choose the port, which RunComm
            /// then prints.
            /// </summary>
            public int ListenPort = -1;
            public List<DeviceConfig> Devices = [];
            /// <summary>
            /// Collects --cmdline, --timeout and --delay given before the first --device.
            /// ParseDevice copies them into each device created later, including the default device
            /// "1".
            /// </summary>
            public PollingOptions DefaultPolling = PollingOptions.CreateDefault();
            public LineConfig LineConfig = new();
            /// <summary>
            /// Milliseconds from the start of one session round to the next. Sessions at 0 or below
            /// means the loop runs until Ctrl+C.
            /// </summary>
            public int Period = 1000;
            public int Sessions = 0;
            public string Instance = "instance";
            public bool ShowProps = false;
        }

        private static DeviceConfig ParseDevice(string s, Settings settings)
        {
            // The limit of 3 keeps extra colons in the string address: "5:12:a:b" gives device 5,
            // numeric address 12, string address "a:b". "5::x" leaves the numeric address at 0.
            string[] parts = s.Split([':'], 3);
            return new DeviceConfig
            {
                DeviceNum = int.Parse(parts[0]),
                Name = "Устройство " + parts[0],
                NumAddress = parts.Length > 1 && parts[1] != "" ? int.Parse(parts[1]) : 0,
                StrAddress = parts.Length > 2 ? parts[2] : "",
                PollingOptions = new PollingOptions(settings.DefaultPolling.Timeout, settings.DefaultPolling.Delay)
                {
                    CmdLine = settings.DefaultPolling.CmdLine
                }
            };
        }

        private static Settings ParseArgs(string[] args)
        {
            Settings settings = new() { Mode = args.Length > 0 ? args[0] : "" };

            for (int i = 1; i < args.Length; i++)
            {
                // --props is the only argument without a value, so it skips the value handling
                // below.
                if (args[i] == "--props")
                {
                    settings.ShowProps = true;
                    continue;
                }

                // Every other key consumes the next argument, and a key at the end of the list
                // throws, which leads to the usage text.
                string val = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("Нет значения " + args[i]);
                // Per-device options go to the device added most recently, or to the defaults
                // while no --device has been seen.
                PollingOptions polling = settings.Devices.Count > 0 ?
                    settings.Devices[settings.Devices.Count - 1].PollingOptions : settings.DefaultPolling;

                switch (args[i])
                {
                    case "--driver": settings.Driver = val; break;
                    case "--connect": settings.Connect = val; break;
                    case "--listen": settings.ListenPort = int.Parse(val); break;
                    case "--device": settings.Devices.Add(ParseDevice(val, settings)); break;
                    case "--cmdline": polling.CmdLine = val; break;
                    case "--timeout": polling.Timeout = int.Parse(val); break;
                    case "--delay": polling.Delay = int.Parse(val); break;
                    case "--retries": settings.LineConfig.ReqRetries = int.Parse(val); break;
                    case "--period": settings.Period = int.Parse(val); break;
                    case "--sessions": settings.Sessions = int.Parse(val); break;
                    case "--instance": settings.Instance = val; break;
                    case "--option":
                        string[] pair = val.Split(['='], 2);
                        settings.LineConfig.CustomOptions[pair[0]] = pair.Length > 1 ? pair[1] : "";
                        break;
                    default: throw new ArgumentException("Неизвестный параметр " + args[i]);
                }

                // Skips the value just consumed, so the loop lands on the next key.
                i++;
            }

            // && binds tighter than ||: this fails when the driver is missing, or when the mode is
            // neither "comm" nor "view".
            if (settings.Driver == "" || settings.Mode != "comm" && settings.Mode != "view")
                throw new ArgumentException("Не задан режим или драйвер");

            if (settings.Devices.Count == 0)
                settings.Devices.Add(ParseDevice("1", settings));

            return settings;
        }

        /// <summary>
        /// Creates an object of the driver type found in the driver's DLL beside the host.
        /// </summary>
        private static T CreateDriverObject<T>(string driverCode, string part, params object[] args)
        {
            // For driver "DrvIgla" and part "View", this loads DrvIgla.View.dll from the host's
            // folder and the type Scada.Comm.Drivers.DrvIgla.View.DrvIglaView. With true, a
            // missing type throws instead of returning null.
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, driverCode + "." + part + ".dll");
            Type type = Assembly.LoadFrom(fileName).GetType(
                "Scada.Comm.Drivers." + driverCode + "." + part + "." + driverCode + part, true);
            return (T)Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Gets the folders of the instance, creating those that are missing.
        /// </summary>
        public static AppDirs CreateAppDirs(string instanceDir)
        {
            // CreateDirectory does nothing for folders that already exist, so repeated runs on one
            // instance folder keep its command files and logs.
            AppDirs appDirs = new(instanceDir);
            Directory.CreateDirectory(appDirs.ConfigDir);
            Directory.CreateDirectory(appDirs.LogDir);
            Directory.CreateDirectory(appDirs.CmdDir);
            return appDirs;
        }

        /// <summary>
        /// Runs the line as the Communicator does.
        /// </summary>
        private static void RunComm(Settings settings)
        {
            AppDirs appDirs = CreateAppDirs(settings.Instance);
            // One driver logic object, built with the context of the instance folders, creates
            // every device on the line.
            DriverLogic driverLogic = CreateDriverObject<DriverLogic>(settings.Driver, "Logic", new CommContext(appDirs));
            CommLine line = new(settings.LineConfig, new ConsoleLog());
            settings.Devices.ForEach(d => line.AddDevice(driverLogic, d));
            // Tags and data are initialized before any connection exists; connections are handed
            // over only below.
            line.Start();

            TcpListener listener = null;
            List<TcpConnection> slaveConns = [];
            bool stopped = false;
            // Cancelling the event keeps the process alive, so Ctrl+C only ends the loop and the
            // teardown after it still runs.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped = true; };

            if (settings.ListenPort >= 0)
            {
                // Listens on loopback only, so only local clients can connect as the other end of
                // a slave line.
                listener = new TcpListener(IPAddress.Loopback, settings.ListenPort);
                listener.Start();
                Console.WriteLine("Ожидание подключений на порту {0}", ((IPEndPoint)listener.LocalEndpoint).Port);
            }
            else
            {
                string[] hostPort = settings.Connect.Split(':');
                // The constructor connects at once and throws if the peer is unreachable, which
                // Main reports with exit code 1.
                TcpClient tcpClient = new(hostPort[0], int.Parse(hostPort[1]));
                Console.WriteLine("Соединение с {0} установлено", settings.Connect);
                // A single connection is shared by all devices of the line.
                line.SetConnection(new TcpConnection(tcpClient));
            }

            // The first session round runs on the first loop pass.
            DateTime nextSession = DateTime.UtcNow;
            int sessionNum = 0;

            while (!stopped && (settings.Sessions <= 0 || sessionNum < settings.Sessions))
            {
                if (listener != null)
                {
                    // Accepts only connections already waiting, so the loop never blocks here.
                    while (listener.Pending())
                    {
                        slaveConns.Add(new TcpConnection(listener.AcceptTcpClient()));
                    }

                    // Iterates over a copy because closed connections are removed from the list
                    // inside the loop.
                    foreach (TcpConnection conn in slaveConns.ToArray())
                    {
                        Socket socket = conn.TcpClient.Client;

                        // A zero timeout makes the poll non-blocking. It reports readable both
                        // when bytes arrived and when the peer closed the connection.
                        if (!socket.Poll(0, SelectMode.SelectRead))
                            continue;

                        // Readable with no bytes available means the peer closed, so the
                        // connection is dropped.
                        if (socket.Available > 0)
                        {
                            line.ReceiveIncomingRequest(conn);
                        }
                        else
                        {
                            conn.TcpClient.Close();
                            slaveConns.Remove(conn);
                        }
                    }
                }

                // Command files are checked on every pass, about every 20 ms, not only at session
                // times.
                line.ProcessCommands(appDirs);

                if (DateTime.UtcNow >= nextSession)
                {
                    sessionNum++;
                    // The next time is set before the sessions run, so the period counts from a
                    // round's start. A round longer than the period is followed at once by the
                    // next.
                    nextSession = DateTime.UtcNow.AddMilliseconds(settings.Period);
                    line.RunSessions();
                    Console.WriteLine();
                    Console.WriteLine("Данные после сеанса {0}:", sessionNum);
                    line.PrintData(Console.Out);
                }
                else
                {
                    Thread.Sleep(20);
                }
            }

            // Only the flag is set on each device. The listener is stopped, while accepted slave
            // connections are left as they are.
            line.Devices.ForEach(d => d.IsTerminated = true);
            listener?.Stop();
        }

        /// <summary>
        /// A null collection prints as zero prototypes, and an exception is printed so the rest of
        /// the view output still follows.
        /// </summary>
        private static void PrintCnlPrototypes(DeviceView deviceView)
        {
            try
            {
                ICollection<CnlPrototype> cnlPrototypes = deviceView.GetCnlPrototypes();
                Console.WriteLine("Прототипы каналов: {0}", cnlPrototypes?.Count ?? 0);

                foreach (CnlPrototype p in cnlPrototypes ?? [])
                {
                    Console.WriteLine("  {0} | тег {1} | тип {2} | формат {3}/{4} | величина {5} | ед. {6} | " +
                        "архивы {7} | события {8}{9}", p.Name, p.TagCode, p.CnlTypeID, p.FormatCode, p.OutFormatCode,
                        p.QuantityCode, p.UnitCode, p.ArchiveMask, p.EventMask,
                        p.FormulaEnabled ? " | формула " + p.InFormula : "");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Ошибка при получении прототипов каналов: " + ex.Message);
            }
        }

        private static void PrintPollingOptions(PollingOptions options)
        {
            Console.WriteLine("Параметры опроса: тайм-аут {0} мс, задержка {1} мс, командная строка \"{2}\"",
                options.Timeout, options.Delay, options.CmdLine);

            foreach (KeyValuePair<string, string> pair in options.CustomOptions)
            {
                Console.WriteLine("  {0} = {1}", pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Shows the driver as the Administrator does.
        /// </summary>
        private static void RunView(Settings settings)
        {
            AppDirs appDirs = CreateAppDirs(settings.Instance);
            DriverView driverView = CreateDriverObject<DriverView>(settings.Driver, "View");
            driverView.AppDirs = appDirs;
            // The Agent client works on the same instance folder. Commands sent from the driver's
            // forms become files in the Cmd folder, which comm mode picks up when run with the
            // same --instance.
            driverView.AgentClient = new AgentClient(appDirs);

            Console.WriteLine("Драйвер: " + driverView.Name);
            Console.WriteLine("Описание: " + driverView.Descr);
            Console.WriteLine("Создание устройств: " + (driverView.CanCreateDevice ? "да" : "нет"));
            // Registration is never checked, so a driver that requires it is always reported as
            // not registered.
            Console.WriteLine(driverView.RequireRegistration ?
                "Требуется регистрация, код продукта " + driverView.ProductCode + ": не зарегистрирован" :
                "Регистрация не требуется");

            // View mode uses only the first device, the default "1" when none was given.
            DeviceConfig deviceConfig = settings.Devices[0];
            DeviceView deviceView = driverView.CreateDeviceView(settings.LineConfig, deviceConfig);
            // The device view's own polling options replace those built from --timeout, --delay
            // and --cmdline.
            deviceConfig.PollingOptions = deviceView.GetPollingOptions();
            PrintPollingOptions(deviceConfig.PollingOptions);
            PrintCnlPrototypes(deviceView);

            // The dialog opens only on request and only if the device view allows it; DevIglaView
            // allows it.
            if (settings.ShowProps && deviceView.CanShowProperties)
            {
                // The designer's forms are laid out for a 9 pt default font, Mono's is 8.25 pt and cuts
                // off their controls and texts; its theme keeps that font in a private field.
                if (Type.GetType("Mono.Runtime") != null)
                {
                    Assembly forms = typeof(Form).Assembly;
                    forms.GetType("System.Windows.Forms.Theme")
                        .GetField("default_font", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(forms.GetType("System.Windows.Forms.ThemeEngine").GetProperty("Current").GetValue(null),
                            new Font(FontFamily.GenericSansSerif, 9));
                }

                // DevIglaView.ShowProperties always returns false, so for that driver this prints
                // "нет".
                Console.WriteLine("Свойства изменены: " + (deviceView.ShowProperties() ? "да" : "нет"));
                // Printed again so any changes made in the dialog can be compared with the output
                // above.
                PrintPollingOptions(deviceConfig.PollingOptions);
                PrintCnlPrototypes(deviceView);
            }
        }

        /// <summary>
        /// Windows Forms dialogs opened by ShowProperties need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // UTF-8 without a byte order mark, so the Russian texts print correctly with no stray
            // marker bytes at the start.
            Console.OutputEncoding = new UTF8Encoding(false);
            Settings settings;

            try
            {
                settings = ParseArgs(args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(Usage);
                // Exit codes: 2 for bad arguments, 1 for a failure while running, 0 for success.
                return 2;
            }

            try
            {
                if (settings.Mode == "comm")
                    RunComm(settings);
                else
                    RunView(settings);

                return 0;
            }
            catch (Exception ex)
            {
                // The whole exception is written, including its type and stack trace, not only its
                // message.
                Console.Error.WriteLine("Ошибка: " + ex);
                return 1;
            }
        }
    }
}
