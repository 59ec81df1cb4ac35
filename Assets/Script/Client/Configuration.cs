/*
 * Holds the device settings in a PropertyBag built on first read. The bag is filled with defaults
 * first and then with entries read from an XML file, so any key missing from the file keeps its
 * default. Setters and the per-character flag methods write through Add. Save writes every
 * boolean, integer and string entry back as key and text pairs.
 */
using Assets.Script.Core;
using Assets.Script.Packets;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Script.Client
{
    /// <summary>
    /// The device's own settings, loaded on first use from a file under the persistent data path
    /// and written back by Save.
    /// </summary>
    public static class Configuration
    {
        /// <summary>
        /// Null until the first read through Values, which calls Load.
        /// </summary>
        static PropertyBag _values;

        static PropertyBag Values
        {
            get
            {
                if (_values == null)
                    Load();
                return _values;
            }
        }

        /// <summary>
        /// The file lives in Unity's per-application persistent data folder.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "Configuration.xml");

        public static string ClientVersion => "1.0";

        /// <summary>
        /// The default is a new GUID in "N" format (32 hex digits, no hyphens) made at each Load; a
        /// stored value is read from the file after the defaults.
        /// </summary>
        public static string DeviceHash => Values.GetString(nameof(DeviceHash));

        public static bool FxSound
        {
            get => Values.GetBoolean(nameof(FxSound));
            set => Values.Add(nameof(FxSound), value);
        }

        public static string LanguageCode => Values.GetString(nameof(LanguageCode));

        public static bool Music => Values.GetBoolean(nameof(Music));

        public static string Notice => Values.GetString(nameof(Notice));

        public static PlatformType Platform
        {
            // Stored as its integer value, because the file keeps only booleans, integers and
            // strings.
            get => (PlatformType)Values.GetInt32(nameof(Platform));
            set => Values.Add(nameof(Platform), (int)value);
        }

        public static string Token
        {
            get => Values.GetString(nameof(Token));
            set => Values.Add(nameof(Token), value);
        }

        /// <summary>
        /// Off, every explanation counts as read.
        /// </summary>
        public static bool Tutorial => Values.GetBoolean(nameof(Tutorial));

        /// <summary>
        /// Keys join a prefix, the character id and the name with dots; for example, character 42
        /// and key "forge" give "Explain.42.forge", so flags are kept per character on the device.
        /// </summary>
        public static bool GetExplainFlag(long characterInstanceId, string key) => Values.GetBoolean($"Explain.{characterInstanceId}.{key}");

        public static bool GetFavoriteRecipeFlag(long characterInstanceId, string recipeKey) => Values.GetBoolean($"Favorite.{characterInstanceId}.{recipeKey}");

        public static bool IsTutorialClear(long characterInstanceId, string name) => Values.GetBoolean($"Tutorial.{characterInstanceId}.{name}");

        public static void SetExplainFlag(long characterInstanceId, string key, bool value) => Values.Add($"Explain.{characterInstanceId}.{key}", value);

        public static void SetFavoriteRecipeFlag(long characterInstanceId, string recipeKey, bool value) => Values.Add($"Favorite.{characterInstanceId}.{recipeKey}", value);

        static void Load()
        {
            _values = new PropertyBag();
            // Defaults go in before the file is read, so keys absent from the file keep these
            // values.
            _values.Add(nameof(DeviceHash), Guid.NewGuid().ToString("N"));
            _values.Add(nameof(FxSound), true);
            _values.Add(nameof(LanguageCode), "en-US");
            _values.Add(nameof(Music), true);
            _values.Add(nameof(Tutorial), true);
            // With no file, only the defaults are used, and nothing is written until Save runs.
            if (!File.Exists(FilePath))
                return;

            using (var reader = new StreamReader(FilePath))
            {
                var file = (Saved)new XmlSerializer(typeof(Saved)).Deserialize(reader);
                // Values are stored as text and parsed by type, so a malformed boolean or integer
                // makes Parse throw and leaves Load part done.
                foreach (var t in file.Booleans)
                    _values.Add(t.Key, bool.Parse(t.Value));
                foreach (var t in file.Int32s)
                    _values.Add(t.Key, int.Parse(t.Value));
                foreach (var t in file.Strings)
                    _values.Add(t.Key, t.Value);
            }
        }

        public static void Save()
        {
            var file = new Saved
            {
                // An empty prefix matches every key.
                Booleans = Values.GetBooleanStartsWith("").Select(t => new LocaleString { Key = t.Key, Value = t.Value.ToString() }).ToArray(),
                Int32s = Values.GetInt32StartsWith("").Select(t => new LocaleString { Key = t.Key, Value = t.Value.ToString() }).ToArray(),
                Strings = Values.GetStringStartsWith("").Select(t => new LocaleString { Key = t.Key, Value = t.Value }).ToArray(),
            };
            // Serializes through the UTF-8 string writer, then writes the whole text in one call
            // that replaces any existing file.
            using (var writer = new StringWriterViaUtf8())
            {
                new XmlSerializer(typeof(Saved)).Serialize(writer, file);
                File.WriteAllText(FilePath, writer.ToString());
            }
        }

        /// <summary>
        /// The file's form: key and value pairs per value type.
        /// </summary>
        public class Saved
        {
            /// <summary>
            /// LocaleString serves here as a plain key and text-value pair.
            /// </summary>
            public LocaleString[] Booleans;
            public LocaleString[] Int32s;
            public LocaleString[] Strings;
        }
    }
}
