using Scada.Data.Models;

namespace Scada.Comm.Drivers.DrvIgla
{
    /// <summary>
    /// Represents driver utilities.
    /// <para>Представляет утилиты драйвера.</para> 
    /// </summary>
    internal class DriverUtils
    {
        /// <summary>
        /// The driver code. 
        /// </summary>
        public const string DriverCode = "DrvIgla";

        /// <summary>
        /// Gets the file name for writing a command execution result. 
        /// </summary>
        public static string GetCmdResultFileName(int deviceNum)
        {
            // The device number goes into the log file name, so each device gets its own command
            // result file.
            return CommUtils.GetDeviceLogFileName(deviceNum, "_cmd_result.txt");
        }
    }
}
