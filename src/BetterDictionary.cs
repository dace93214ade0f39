/*
 * Keeps a Dictionary for key lookup and a List of the same keys in the order they were first
 * added. Every mutating method updates both, so the list holds exactly the dictionary's keys. Keys
 * and Values are built once per instance and share the same dict and list by reference, so they
 * reflect later adds and removals, and their index positions come from the list. GetEnumerator
 * walks the Dictionary directly, so its order is the Dictionary's own, not the list's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// C# Dictionary stores things using a Hashtable. This causes the order to be inconsistent.
/// This class stores things using a Hashtable and a corresponding List. This allows the
/// order to be kept while maintaining the speed.
/// </summary>
public class BetterDictionary<TKey, TValue> {
    private Dictionary<TKey, TValue> dict;
    private List<TKey> list;

    public BetterDictionary() {
        dict = new Dictionary<TKey, TValue>();
        list = new List<TKey>();
        Keys = new BetterDictionary<TKey, TValue>.KeyCollection(list);
        Values = new BetterDictionary<TKey, TValue>.ValueCollection(dict, list);
    }

    public BetterDictionary(int capacity) {
        dict = new Dictionary<TKey, TValue>(capacity);
        list = new List<TKey>(capacity);
        Keys = new BetterDictionary<TKey, TValue>.KeyCollection(list);
        Values = new BetterDictionary<TKey, TValue>.ValueCollection(dict, list);
    }

    /// <summary>
    /// The given dictionary is stored by reference, not copied. Its keys seed the list in that
    /// dictionary's enumeration order. Entries added to it afterwards without going through this
    /// class never reach the list.
    /// </summary>
    public BetterDictionary(Dictionary<TKey, TValue> dictionary) {
        dict = dictionary;
        list = new List<TKey>(dictionary.Count);
        // The list must be populated
        foreach (KeyValuePair<TKey, TValue> pair in dictionary) {
            list.Add(pair.Key);
        }
        Keys = new BetterDictionary<TKey, TValue>.KeyCollection(list);
        Values = new BetterDictionary<TKey, TValue>.ValueCollection(dict, list);
    }

    /// <summary>
    /// dict.Add throws on a duplicate key before list.Add runs, so the list never gains a second
    /// copy of a key.
    /// </summary>
    public void Add(TKey key, TValue value) {
        dict.Add(key, value);
        list.Add(key);
    }

    public void Clear() {
        dict.Clear();
        list.Clear();
    }

    public bool ContainsKey(TKey key) {
        return dict.ContainsKey(key);
    }

    public bool ContaninsValue(TValue value) {
        return dict.ContainsValue(value);
    }

    public bool TryGetValue(TKey key, out TValue value) {
        return dict.TryGetValue(key, out value);
    }

    public Enumerator GetEnumerator() {
        return new Enumerator(dict);
    }

    /// <summary>
    /// The getter throws, as Dictionary does, when the key is absent. The setter overwrites in
    /// place: a new key is appended to the end of the order, and an existing key keeps its
    /// position. The list.Contains check is a linear scan over all keys.
    /// </summary>
    public TValue this[TKey key] {
        get { return dict[key]; }
        set {
            dict[key] = value;
            // Only add this key to the list if it was not in the dictionary previously
            if (!list.Contains(key)) {
                list.Add(key);
            }
        }
    }

    /// <summary>
    /// Checking ContainsKey first leaves the list untouched for absent keys. list.Remove shifts
    /// later keys down: with keys a, b, c, removing b makes Keys[1] return c.
    /// </summary>
    public bool Remove(TKey key) {
        if (!dict.ContainsKey(key)) {
            return false;
        }

        list.Remove(key);
        return dict.Remove(key);
    }

    public int Count {
        get { return dict.Count; }
    }

    public KeyCollection Keys { get; private set; }
    public ValueCollection Values { get; private set; }

    /// <summary>
    /// Foreach loop over the dictionary. Yields KeyValuePairs over the items
    /// </summary>
    public struct Enumerator : System.IDisposable {
        /// <summary>
        /// dict is held so Reset can ask it for a fresh enumerator.
        /// </summary>
        private Dictionary<TKey, TValue> dict;
        private Dictionary<TKey, TValue>.Enumerator iter;

        public Enumerator(Dictionary<TKey, TValue> dict) {
            this.dict = dict;
            this.iter = dict.GetEnumerator();
        }

        public KeyValuePair<TKey, TValue> Current {
            get { return iter.Current; }
        }

        public void Dispose() {
            dict = null;
            iter.Dispose();
        }

        public bool MoveNext() {
            return iter.MoveNext();
        }

        public void Reset() {
            iter.Dispose();
            iter = dict.GetEnumerator();
        }
    }

    /// <summary>
    /// Read-only collection of keys in this dictionary. Once a key is defined it wont move
    /// </summary>
    public sealed class KeyCollection {
        /// <summary>
        /// This is the same List the owning dictionary mutates, not a copy.
        /// </summary>
        private List<TKey> keys;

        public KeyCollection(List<TKey> keys) {
            this.keys = keys;
        }

        public int Count {
            get { return keys.Count; }
        }

        public Enumerator GetEnumerator() {
            return new Enumerator(keys);
        }

        /// <summary>
        /// Out-of-range indexes, including negative ones, return default(TKey) instead of throwing.
        /// Callers therefore cannot tell an out-of-range index from a stored key equal to
        /// default(TKey).
        /// </summary>
        public TKey this[int i] {
            get {
                if (i < 0 || i >= Count) {
                    return default(TKey);
                }
                return keys[i];
            }
        }

        /// <summary>
        /// Starts before the first key, so MoveNext must be called before Current is read. Current
        /// returns default(TKey) outside the range.
        /// </summary>
        public struct Enumerator : System.IDisposable {
            private int i;
            private List<TKey> keys;

            public Enumerator(List<TKey> keys) {
                this.i = -1;
                this.keys = keys;
            }

            public TKey Current {
                get {
                    if (i < 0 || i >= keys.Count) {
                        return default(TKey);
                    }
                    return keys[i];
                }
            }

            public void Dispose() {
                keys = null;
            }

            public bool MoveNext() {
                i++;
                return i < keys.Count;
            }

            public void Reset() {
                i = -1;
            }
        }
    }

    /// <summary>
    /// Read-only collection of values in this dictionary. If a value for a key is changed it will not move
    /// in the collection.
    /// </summary>
    public sealed class ValueCollection {
        private Dictionary<TKey, TValue> dict;
        private List<TKey> keys;

        public ValueCollection(Dictionary<TKey, TValue> dict, List<TKey> keys) {
            this.dict = dict;
            this.keys = keys;
        }

        public int Count {
            get { return dict.Count; }
        }

        public Enumerator GetEnumerator() {
            return new Enumerator(dict, keys);
        }

        /// <summary>
        /// The value at position i is looked up through the key at position i of the list, so
        /// values follow key insertion order. An out-of-range index gives default(TValue).
        /// </summary>
        public TValue this[int i] {
            get {
                if (i < 0 || i >= Count) {
                    return default(TValue);
                }
                return dict[keys[i]];
            }
        }

        public struct Enumerator : IEnumerator<TValue> {
            private int i;
            private List<TKey> keys;
            private Dictionary<TKey, TValue> dict;

            public Enumerator(Dictionary<TKey, TValue> dict, List<TKey> keys) {
                this.i = -1;
                this.dict = dict;
                this.keys = keys;
            }

            public TValue Current {
                get {
                    if (i < 0 || i >= dict.Count) {
                        return default(TValue);
                    }
                    return dict[keys[i]];
                }
            }

            object IEnumerator.Current {
                get { return Current; }
            }

            public void Dispose() {
                keys = null;
                dict = null;
            }

            /// <summary>
            /// The bound uses dict.Count, which equals the list length as long as both are changed
            /// only through the owning class.
            /// </summary>
            public bool MoveNext() {
                i++;
                return i < dict.Count;
            }

            public void Reset() {
                i = -1;
            }
        }
    }
}
