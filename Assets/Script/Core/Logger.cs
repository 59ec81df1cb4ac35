namespace Assets.Script.Core
{
    /// <summary>
    /// A named front-end over a reporter: each line goes to the reporter with its level and the
    /// name in front.
    /// </summary>
    public class Logger
    {
        private readonly string _name;

        public Logger(string name, IReporter reporter)
        {
            _name = name;
            Reporter = reporter;
        }

        public IReporter Reporter { get; private set; }

        public void WriteErrorLine(string fmt, params object[] args)
        {
            Write(LogType.Error, fmt, args);
        }

        public void WriteNoticeLine(string fmt, params object[] args)
        {
            Write(LogType.Notice, fmt, args);
        }

        public void WriteWarningLine(string fmt, params object[] args)
        {
            Write(LogType.Warning, fmt, args);
        }

        private void Write(LogType level, string fmt, object[] args)
        {
            // Ready-made text with no arguments goes on as it is; formatting is the reporter's job.
            Reporter.WriteLine(level, "[" + _name + "] " + fmt, args);
        }
    }
}
