/*
 * Loads the string table for the configured language code as a coroutine. A cached XML file under
 * the temporary cache path is reused while it is under seven days old. Otherwise the file is
 * downloaded from the server, falling back to en-US, and written back to the cache. The bytes are
 * deserialized into LocaleString entries and wrapped in a LocaleStringTable. Both the
 * failed-download exit and the parse step set the table, empty on failure, so Ready turns true,
 * and then raise OnInitialized.
 */
using Assets.Script.Core;
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine.Networking;
using UnityEngine;
namespace Assets.Script.Client
{
  public static class LocaleStringManager
  {
    public static event Action OnInitialized;
    private static LocaleStringTable _table;
    public static string Code
    {
      get
      {
        return Configuration.LanguageCode;
      }
    }
    public static bool Ready
    {
      get
      {
        return _table != null;
      }
    }
    public static LocaleStringTable Table
    {
      get
      {
        return _table;
      }
    }

    public static IEnumerator Initialize()
    {
      // The cache file is named after the code, so a code of ko-KR reads and writes ko-KR.xml.
      string cachedPath = Path.Combine(Application.temporaryCachePath, string.Format("{0}.xml", Code));
      byte[] contents = null;

      if (File.Exists(cachedPath))
      {
        var lastModified = File.GetLastWriteTimeUtc(cachedPath);
        // A file written eight days ago fails this test, so contents stays null and a fresh
        // download follows.
        if ((DateTime.UtcNow - lastModified).TotalDays < 7)
        {
          contents = File.ReadAllBytes(cachedPath);
          Log.WriteLine("USE A CACHED LOCALE STRING TABLE.");
        }
      }

      if (contents == null)
      {
        var www = UnityWebRequest.Get(string.Format("{0}/Locale/{1}.xml", UrlBuilder.Host, Code));

        yield return www.SendWebRequest();

        // A network error or an HTTP error, such as a language the server does not have, falls
        // back to en-US.
        if (www.isNetworkError || www.isHttpError)
        {
          www.Dispose();
          www = UnityWebRequest.Get(string.Format("{0}/Locale/en-US.xml", UrlBuilder.Host));

          yield return www.SendWebRequest();

          if (www.isNetworkError || www.isHttpError)
          {
            Log.Error(www.error);
            www.Dispose();
            // The table is set to an empty one rather than left null, so Ready reports true and
            // waiting callers can go on.
            _table = new LocaleStringTable(Code, new LocaleString[] { });
            Log.WriteLine(string.Format("LANGUAGE NOT SUPPORTED ERROR : {0}", Code));
            if (OnInitialized != null) OnInitialized();

            yield break;
          }
        }

        contents = www.downloadHandler.data;
        www.Dispose();

        // The file name comes from the requested code, so en-US fallback contents are also saved
        // under that name and reused from cache for up to seven days.
        File.WriteAllBytes(cachedPath, contents);
      }

      try
      {
        using (MemoryStream ms = new MemoryStream(contents))
        {
          var serializer = new XmlSerializer(typeof(LocaleString[]));
          var source = serializer.Deserialize(ms) as LocaleString[];

          _table = new LocaleStringTable(Code, source);

          Log.WriteLine(string.Format("LANGUAGE SET : {0}", Code));
        }
      }
      catch (Exception e)
      {
        // A parse failure leaves an empty table instead of the previous one.
        _table = new LocaleStringTable(Code, new LocaleString[] { });
        Log.WriteLine(string.Format("LANGUAGE FAIL : {0}, {1}", Code, e));
      }

      // Also raised after a parse failure, as on the early exit when both downloads fail.
      if (OnInitialized != null) OnInitialized();
    }
  }
}
