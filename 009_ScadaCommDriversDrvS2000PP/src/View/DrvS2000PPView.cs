/*
 * Driver-level view that marks the driver as requiring registration under the shared driver code.
 * It supplies the name and a description that lists the command values for zones, sections and
 * relays, and it creates a DevS2000PPView for each device.
 */
using Scada.Comm.Config;
using Scada.Comm.Devices;

namespace Scada.Comm.Drivers.DrvS2000PP.View
{
    /// <summary>
    /// Representation of the driver.
    /// <para>Представление драйвера.</para>
    /// </summary>
    public class DrvS2000PPView : DriverView
    {
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public DrvS2000PPView()
        {
            RequireRegistration = true;
            // Uses the same code that names the configuration files, so both stay in step if the
            // code changes.
            ProductCode = DriverUtils.DriverCode;
            CanCreateDevice = true;
        }

        /// <summary>
        /// Получить наименование драйвера.
        /// </summary>
        public override string Name => "Болид С2000-ПП";
        
        /// <summary>
        /// Получить описание драйвера.
        /// </summary>
        public override string Descr => "Взаимодействует с преобразователем протокола С2000-ПП " +
            "производства ЗАО НВП \"Болид\"." +
            "\n\nКоманды ТУ:" +
            "\nНомер команды равен номеру тега устройства. Либо код команды равен коду тега." +
            "\n\nЗначения команд установки состояний зон:" +
            "\n0 - снять ШС с охраны," +
            "\n1 - взять ШС на охрану," +
            "\n2 - отключить автоматику," +
            "\n3 - включить автоматику," +
            "\n4 - сброс пуска АСПТ," +
            "\n5 - пуск АСПТ." +
            "\n\nЗначения команд установки состояний разделов:" +
            "\n0 - снять раздел с охраны," +
            "\n1 - взять раздел на охрану." +
            "\n\nЗначения команд управления реле:" +
            "\n0 - отключить реле," +
            "\n1 - включить реле.";

        /// <summary>
        /// Создать представление устройства.
        /// </summary>
        public override DeviceView CreateDeviceView(LineConfig lineConfig, DeviceConfig deviceConfig)
        {
            // Each call creates a new device view, tied to this driver view and to the given line
            // and device settings.
            return new DevS2000PPView(this, lineConfig, deviceConfig);
        }
    }
}
