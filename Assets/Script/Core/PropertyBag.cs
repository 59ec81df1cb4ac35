/*
 * Stores named values of five kinds (bool, int, long, float and string) in five dictionaries made
 * in the constructor. Each kind has its own setter overload, a getter that returns the type's
 * default on a missing key, and a prefix query over that kind's dictionary only. No method reads
 * across stores, so a value added as an int is not found by GetInt64 or GetSingle.
 */
using System.Linq;
using System.Collections.Generic;

namespace Assets.Script.Core
{
    /// <summary>
    /// Keeps a separate store per type, so one key can hold a bool and an int at once.
    /// </summary>
    public class PropertyBag
    {
        /// <summary>
        /// Keys use the default string comparer, so exact lookups are ordinal and case-sensitive,
        /// while the prefix queries use StartsWith.
        /// </summary>
        private Dictionary<string, bool> _booleans;
        private Dictionary<string, int> _int32s;
        private Dictionary<string, long> _int64s;
        private Dictionary<string, float> _singles;
        private Dictionary<string, string> _strings;

        public PropertyBag()
        {
            _booleans = new Dictionary<string, bool>();
            _int32s = new Dictionary<string, int>();
            _int64s = new Dictionary<string, long>();
            _singles = new Dictionary<string, float>();
            _strings = new Dictionary<string, string>();
        }
        /// <summary>
        /// Add overwrites an existing value for the key rather than throwing.
        /// </summary>
        public void Add(string key, bool value)
        {
            // A null key makes the dictionary indexer throw ArgumentNullException; the same holds
            // for every Add and getter.
            _booleans[key] = value;
        }
        /// <summary>
        /// Overload choice follows the argument's static type: Add("hp", 5) lands here in _int32s,
        /// while Add("hp", 5L) goes to _int64s, so GetInt64("hp") would still return 0 after the
        /// first call.
        /// </summary>
        public void Add(string key, int value)
        {
            _int32s[key] = value;
        }
        public void Add(string key, long value)
        {
            _int64s[key] = value;
        }
        public void Add(string key, float value)
        {
            _singles[key] = value;
        }
        public void Add(string key, string value)
        {
            _strings[key] = value;
        }
        /// <summary>
        /// A missing key gives false rather than throwing, as do the other getters with 0 or null.
        /// </summary>
        public bool GetBoolean(string key)
        {
            if (_booleans.ContainsKey(key) == false)
            {
                return default(bool);
            }
            return _booleans[key];
        }
        /// <summary>
        /// Prefix match is culture-sensitive StartsWith; the result is lazy and reflects later
        /// changes.
        /// </summary>
        public IEnumerable<KeyValuePair<string, bool>> GetBooleanStartsWith(string prefix)
        {
            // An empty prefix matches every key. Adding a new key while this result is being
            // enumerated makes the enumeration throw InvalidOperationException.
            return _booleans.Where(t => t.Key.StartsWith(prefix));
        }
        public int GetInt32(string key)
        {
            if (_int32s.ContainsKey(key) == false)
            {
                return default(int);
            }
            return _int32s[key];
        }
        public IEnumerable<KeyValuePair<string, int>> GetInt32StartsWith(string prefix)
        {
            return _int32s.Where(t => t.Key.StartsWith(prefix));
        }
        public long GetInt64(string key)
        {
            if (_int64s.ContainsKey(key) == false)
            {
                return default(long);
            }
            return _int64s[key];
        }
        public IEnumerable<KeyValuePair<string, long>> GetInt64StartsWith(string prefix)
        {
            return _int64s.Where(t => t.Key.StartsWith(prefix));
        }
        public float GetSingle(string key)
        {
            if (_singles.ContainsKey(key) == false)
            {
                return default(float);
            }
            return _singles[key];
        }
        public IEnumerable<KeyValuePair<string, float>> GetSingleStartsWith(string prefix)
        {
            return _singles.Where(t => t.Key.StartsWith(prefix));
        }
        public string GetString(string key)
        {
            if (_strings.ContainsKey(key) == false)
            {
                // A stored null also comes back as null, so a caller cannot tell it apart from a
                // missing key.
                return default(string);
            }
            return _strings[key];
        }
        public IEnumerable<KeyValuePair<string, string>> GetStringStartsWith(string prefix)
        {
            return _strings.Where(t => t.Key.StartsWith(prefix));
        }
    }
}
