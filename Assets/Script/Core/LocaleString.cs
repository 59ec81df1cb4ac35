/*
 * Maps localization keys to translated text for one locale code, and falls back to the key itself
 * when no translation exists.
 */
using System.Linq;
using System.Collections.Generic;

namespace Assets.Script.Core
{
    public class LocaleString
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
    public class LocaleStringTable
    {
        private readonly string _code;
        private readonly Dictionary<string, string> _values;
        public LocaleStringTable(string code, LocaleString[] values)
        {
            _code = code;
            // ToDictionary throws if two entries share a key or a key is null.
            _values = values.ToDictionary(t => t.Key, t => t.Value);
        }
        public string this[string key]
        {
            get
            {
                string value = null;
                if (_values.TryGetValue(key, out value) == true)
                {
                    return value;
                }
                // A missing translation yields the key unchanged, so the caller still has text to
                // show.
                return key;
            }
        }
        public string Code
        {
            get { return _code; }
        }
    }
}
