/*
 * Builds string-to-string parameter maps that drop null or empty keys and values. The object
 * overload turns typed values into strings and hands them to the string overload, and AddAll sends
 * each pair through that same filter.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.SDK.Util
{
    public class SmsDictionary : Dictionary<string, string>
    {
        public SmsDictionary()
        {
        }

        /// <summary>
        /// The base constructor copies every entry as given, so empty values bypass the filter.
        /// </summary>
        public SmsDictionary(IDictionary<string, string> dictionary)
            : base(dictionary)
        {
        }

        public void Add(string key, object value)
        {
            string data = null;

            if (value == null)
            {
                data = null;
            }
            else if (value is string)
            {
                data = (string)value;
            }
            else if (value is System.DateTime?)
            {
                data = (value as System.DateTime?).Value.ToString(Constants.DATE_TIME_FORMAT);
            }
            else if (value is int?)
            {
                data = (value as int?).Value.ToString();
            }
            else if (value is long?)
            {
                data = (value as long?).Value.ToString();
            }
            else if (value is double?)
            {
                data = (value as double?).Value.ToString();
            }
            else if (value is bool?)
            {
                // bool.ToString gives "True" or "False"; lowercasing yields "true" or "false".
                data = (value as bool?).Value.ToString().ToLower();
            }
            else
            {
                data = value.ToString();
            }
            this.Add(key, data);
        }

        public void Add(string key, string value)
        {
            // A null produced by the object overload for a null value is silently dropped here.
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
            {
                // Uses the indexer rather than base Add, so a repeated key overwrites instead of
                // throwing.
                base[key] = value;
            }
        }

        public void AddAll(IDictionary<string, string> dict)
        {
            if ((dict != null) && (dict.Count > 0))
            {
                foreach (KeyValuePair<string, string> pair in dict)
                {
                    this.Add(pair.Key, pair.Value);
                }
            }
        }
    }
}
