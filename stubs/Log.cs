// Stand-in for the host's log library (Scada.Log): the log of a line writes to the console.
namespace Scada.Log
{
    /// <summary>
    /// Represents a log.
    /// <para>Представляет журнал.</para>
    /// </summary>
    public interface ILog
    {
        void WriteLine();
        void WriteLine(string text);
        void WriteLine(string format, params object[] args);
        void WriteAction(string format, params object[] args);
        void WriteInfo(string text);
    }


    /// <summary>
    /// Represents a log that writes to the console.
    /// <para>Представляет журнал, который пишет в консоль.</para>
    /// </summary>
    public class ConsoleLog : ILog
    {
        /// <summary>
        /// Writes the text as a line.
        /// </summary>
        protected virtual void Write(string text)
        {
            Console.WriteLine(text);
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        public void WriteLine() => Write("");
        public void WriteLine(string text) => Write(text);
        public void WriteLine(string format, params object[] args) => Write(Format(format, args));
        public void WriteAction(string format, params object[] args) =>
            Write(DateTime.Now.ToString("T") + " " + Format(format, args));
        public void WriteInfo(string text) => Write(text);
    }
}
