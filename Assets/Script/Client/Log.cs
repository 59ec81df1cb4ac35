/*
 * Static logging entry points plus one shared instance, created in the static constructor and
 * exposed as Instance, which serves as the Core.IReporter handed to Logger and Awaiter elsewhere
 * in the client.
 */
using System;
using UnityEngine;

namespace Assets.Script.Client
{
  public class Log : Core.IReporter
  {
    private static Log _instance;

    static Log()
    {
      _instance = new Log();
    }

    public static void Error(string fmt, params object[] args)
    {
    }

    public static void Exception(string fmt, params object[] args)
    {
    }

    public static void Warning(string fmt, params object[] args)
    {
    }

    public static void WriteLine(object obj)
    {
    }

    public static void WriteLine(string fmt, params object[] args)
    {
    }

    void Core.IReporter.WriteLine(Core.LogType level, string fmt, params object[] args)
    {
    }

    public static Log Instance
    {
      get
      {
        return _instance;
      }
    }

    public static bool NoTimeStamp
    {
      get;
      set;
    }
  }
}
