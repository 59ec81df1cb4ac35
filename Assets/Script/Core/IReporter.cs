/*
 * Declares log severity levels and an interface for writing formatted messages at a chosen level.
 */
using System;
using System.Diagnostics;

namespace Assets.Script.Core
{
    public enum LogType
    {
        Debug,
        Error,
        Exception,
        Notice,
        Warning
    }
    public interface IReporter
    {
        void WriteLine(LogType level, string fmt, params object[] args);
    }
}
