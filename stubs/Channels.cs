// Stand-in for the host's channel library (Scada.Comm.Channels): connections, including TCP.
using Scada.Comm.Devices;
using Scada.Log;
using System.Net.Sockets;
using System.Text;

namespace Scada.Comm.Channels
{
    /// <summary>
    /// Specifies how the traffic is written to the log.
    /// <para>Определяет, как трафик записывается в журнал.</para>
    /// </summary>
    public enum ProtocolFormat { Hex, String }

    /// <summary>
    /// Specifies whether the host polls the devices or the devices send data themselves.
    /// <para>Определяет, опрашивает ли служба устройства или устройства передают данные сами.</para>
    /// </summary>
    public enum ChannelBehavior { Master, Slave }

    /// <summary>
    /// Represents a condition that stops reading at a byte.
    /// <para>Представляет условие остановки чтения по байту.</para>
    /// </summary>
    public class BinStopCondition(byte stopCode)
    {
        public byte StopCode { get; } = stopCode;
    }

    /// <summary>
    /// Represents the arguments of an incoming request.
    /// <para>Представляет аргументы входящего запроса.</para>
    /// </summary>
    public class IncomingRequestArgs
    {
        public List<DeviceLogic> TargetDevices { get; } = [];
        public bool HasError { get; set; }
    }


    /// <summary>
    /// Represents a connection to a device.
    /// <para>Представляет соединение с устройством.</para>
    /// </summary>
    public abstract class Connection
    {
        public ProtocolFormat ProtocolFormat { get; set; } = ProtocolFormat.Hex;
        /// <summary>
        /// Gets or sets the log where the methods without logText write the traffic.
        /// </summary>
        public ILog Log { get; set; } = new ConsoleLog();

        /// <summary>
        /// Reads up to maxCount bytes until the timeout in ms or the stop byte, if it is given.
        /// </summary>
        protected abstract int ReadBytes(byte[] buffer, int offset, int maxCount, int timeout,
            BinStopCondition stopCondition, out bool stopReceived);

        /// <summary>
        /// Writes the bytes.
        /// </summary>
        protected abstract void WriteBytes(byte[] buffer, int offset, int count);

        private static string ToText(byte[] buffer, int offset, int count, ProtocolFormat format)
        {
            if (format == ProtocolFormat.Hex)
                return BitConverter.ToString(buffer, offset, count).Replace('-', ' ');

            StringBuilder sb = new();

            for (int i = offset, end = offset + count; i < end; i++)
            {
                byte b = buffer[i];
                sb.Append(b >= 0x20 && b < 0x7F ? ((char)b).ToString() : "<" + b.ToString("X2") + ">");
            }

            return sb.ToString();
        }

        public int Read(byte[] buffer, int offset, int count, int timeout,
            ProtocolFormat format, out string logText)
        {
            int readCount = ReadBytes(buffer, offset, count, timeout, null, out _);
            logText = "Приём (" + readCount + "/" + count + "): " + ToText(buffer, offset, readCount, format);
            return readCount;
        }

        public int Read(byte[] buffer, int offset, int maxCount, int timeout, BinStopCondition stopCondition,
            out bool stopReceived, ProtocolFormat format, out string logText)
        {
            int readCount = ReadBytes(buffer, offset, maxCount, timeout, stopCondition, out stopReceived);
            logText = "Приём (" + readCount + "): " + ToText(buffer, offset, readCount, format);
            return readCount;
        }

        public int Read(byte[] buffer, int offset, int maxCount, int timeout, BinStopCondition stopCondition,
            out bool stopReceived)
        {
            int readCount = Read(buffer, offset, maxCount, timeout, stopCondition, out stopReceived,
                ProtocolFormat, out string logText);
            Log.WriteLine(logText);
            return readCount;
        }

        public int Write(byte[] buffer, int offset, int count, ProtocolFormat format, out string logText)
        {
            WriteBytes(buffer, offset, count);
            logText = "Отправка (" + count + "): " + ToText(buffer, offset, count, format);
            return count;
        }

        public int Write(byte[] buffer, int offset, int count)
        {
            Write(buffer, offset, count, ProtocolFormat, out string logText);
            Log.WriteLine(logText);
            return count;
        }
    }


    /// <summary>
    /// Represents a TCP connection, the host's stand-in for a serial or network link.
    /// <para>Представляет TCP-соединение.</para>
    /// </summary>
    public class TcpConnection(TcpClient tcpClient) : Connection
    {
        public TcpClient TcpClient { get; } = tcpClient;

        protected override int ReadBytes(byte[] buffer, int offset, int maxCount, int timeout,
            BinStopCondition stopCondition, out bool stopReceived)
        {
            Socket socket = TcpClient.Client;
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
            int readCount = 0;
            stopReceived = false;

            while (readCount < maxCount && !stopReceived)
            {
                int msLeft = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;

                // a closed peer is readable with no data
                if (msLeft <= 0 || !socket.Poll(msLeft * 1000, SelectMode.SelectRead) || socket.Available == 0)
                    break;

                int toRead = stopCondition == null ? Math.Min(socket.Available, maxCount - readCount) : 1;
                int n = socket.Receive(buffer, offset + readCount, toRead, SocketFlags.None);

                if (n <= 0)
                    break;

                stopReceived = stopCondition != null && buffer[offset + readCount] == stopCondition.StopCode;
                readCount += n;
            }

            return readCount;
        }

        protected override void WriteBytes(byte[] buffer, int offset, int count)
        {
            TcpClient.Client.Send(buffer, offset, count, SocketFlags.None);
        }
    }
}
