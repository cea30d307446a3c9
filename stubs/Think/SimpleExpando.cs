/*
 * Stand-in for the maker's expando object: a string-keyed dictionary that is also dynamic, where
 * reading a member or key that isn't there gives null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;

namespace Think.Json
{
    /// <summary>
    /// Keeps string-keyed values in one dictionary that serves both dynamic member access and the
    /// IDictionary members. Reading a missing key through the indexer or a dynamic member gives
    /// null rather than throwing, while TryGetValue reports false.
    /// </summary>
    public class SimpleExpando : DynamicObject, IDictionary<string, object>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        public object this[string key]
        {
            get => _values.TryGetValue(key, out var v) ? v : null;
            set => _values[key] = value;
        }

        private ICollection<KeyValuePair<string, object>> Pairs => _values;
        public ICollection<string> Keys => _values.Keys;
        public ICollection<object> Values => _values.Values;
        public int Count => _values.Count;
        public bool IsReadOnly => false;
        public void Add(string key, object value) => _values.Add(key, value);
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public bool Remove(string key) => _values.Remove(key);
        public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);
        public void Add(KeyValuePair<string, object> item) => Pairs.Add(item);
        public void Clear() => _values.Clear();
        public bool Contains(KeyValuePair<string, object> item) => Pairs.Contains(item);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => Pairs.CopyTo(array, arrayIndex);
        public bool Remove(KeyValuePair<string, object> item) => Pairs.Remove(item);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
