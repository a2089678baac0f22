// Small working replacement for the TracerX logging library, which no registry here serves: only
// the members that SolroRix calls. Each entry is written to the log file as one text line.
using System;
using System.IO;

namespace TracerX
{
    public class Logger
    {
        private readonly string _fileName;
        private readonly object _lock = new object();

        public Logger(string fileName)
        {
            _fileName = fileName;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
        }

        public void Error(params object[] items)
        {
            Write("ERROR", string.Join(" ", items));
        }

        public void Info(string format, params object[] args)
        {
            Write("INFO", args.Length == 0 ? format : string.Format(format, args));
        }

        public void Debug(params object[] items)
        {
            Write("DEBUG", string.Join(" ", items));
        }

        /// <summary>
        /// Logs the calling method's entry now and its exit when the result is disposed.
        /// </summary>
        public IDisposable DebugCall()
        {
            var method = new System.Diagnostics.StackFrame(1).GetMethod();
            var name = method == null ? "?" : method.DeclaringType?.Name + "." + method.Name;
            Write("DEBUG", "Enter " + name);
            return new Call(() => Write("DEBUG", "Leave " + name));
        }

        private void Write(string level, string message)
        {
            lock (_lock)
            {
                File.AppendAllText(_fileName, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }

        private sealed class Call : IDisposable
        {
            private readonly Action _leave;

            public Call(Action leave)
            {
                _leave = leave;
            }

            public void Dispose()
            {
                _leave();
            }
        }
    }
}
