/*
 * Wraps form data so keys can be dotted paths into nested values. Lookups try the exact top-level
 * key first and then hand the path to DataUtilities. Writes to a dotted key go into the object
 * under its first segment when that segment exists. Keys, Values, Count, CopyTo and enumeration
 * see only the top-level entries, so a key that ContainsKey accepts may be absent from Keys.
 */
using TorveNor.Utilities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public sealed class FormDataDictionary : IDictionary<string, object>
    {
        IDictionary<string, object> data = null;
        public FormDataDictionary(IDictionary<string, object> data)
        {
            // A null source becomes an empty dictionary; a non-null one is kept as given, so
            // writes land in the caller's dictionary.
            this.data = data ?? new Dictionary<string, object>();
        }

        #region |WARNING!! THIS IS A HACK!!|

        public object this[string key]
        {
            get
            {
                if (key == null)
                    throw (new ArgumentNullException("key"));
                // An exact top-level match wins even when the key contains dots, so a flat "a.b"
                // entry hides any nested a-to-b value.
                if (data.ContainsKey(key))
                    return data[key];
                return DataUtilities.GetValue(data, key, true);
            }
            set
            {
                if (key == null)
                    throw (new ArgumentNullException("key"));
                // Example: setting "address.city" with no "address" entry stores the flat key
                // "address.city"; with an "address" entry, the "city" part is set inside that
                // object and no top-level key is added.
                if (key.Contains("."))
                {
                    string first = key.Substring(0, key.IndexOf('.'));
                    if (!data.ContainsKey(first))
                    {
                        data[key] = value;
                    }
                    else
                    {
                        DataUtilities.SetValue(data[first], key.Substring(first.Length + 1), value);
                    }
                }
                else
                {
                    data[key] = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Unlike Dictionary.Add, an existing key is overwritten instead of rejected.
        /// </summary>
        public void Add(string key, object value)
        {
            this[key] = value;
        }

        public bool ContainsKey(string key)
        {
            object value;
            return (this.TryGetValue(key, out value));
        }

        public ICollection<string> Keys
        {
            get { return this.data.Keys; }
        }

        public bool Remove(string key)
        {
            if (key == null)
                return false;
            // A dotted key is cleared by setting it to null rather than removed, and true is
            // returned whether or not a value was there.
            if (key.Contains("."))
            {
                this[key] = null;
                return true;
            }
            else
                return this.data.Remove(key);
        }

        public bool TryGetValue(string key, out object value)
        {
            if (data.ContainsKey(key))
            {
                value = data[key];
                return true;
            }
            return DataUtilities.TryGetValue(this.data, key, out value);
        }

        public ICollection<object> Values
        {
            get { return this.data.Values; }
        }

        public void Add(KeyValuePair<string, object> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            this.data.Clear();
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            object value;
            return (this.TryGetValue(item.Key, out value) && object.Equals(item.Value, value));
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            this.data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.data.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            if (this.Contains(item))
                return this.Remove(item.Key);
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
