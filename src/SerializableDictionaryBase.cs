/*
 * Wraps a Dictionary so Unity can serialize it. The live dictionary is not serialized; before
 * serialization its entries are copied into parallel key and value arrays, and after
 * deserialization those arrays are read back into the dictionary and then dropped. The dictionary
 * is created lazily: Add, the indexer setter and the Keys/Values getters create it, while lookups,
 * removal and enumeration treat a null dictionary as empty. The explicit interface members and the
 * public members all forward to the same instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UtilCsharp;


[System.Serializable]
public class SerializableDictionaryBase<TKey, TValue>
	: DrawableDictionary, IEnumerable, ISerializationCallbackReceiver
	, IEnumerable<KeyValuePair<TKey, TValue>>, ICollection<KeyValuePair<TKey, TValue>>
	, IDictionary<TKey, TValue>
{
    #region Unwrapped
	/// <summary>
	/// The live store, which may stay null until something is written, so every member checks it
	/// before use.
	/// </summary>
	[System.NonSerialized]
	Dictionary<TKey, TValue> _dict;
	/// <summary>
	/// _keys and _values are parallel: index i of one pairs with index i of the other. They hold
	/// data only around the serialization callbacks.
	/// </summary>
	[SerializeField]
	TKey[] _keys;
	[SerializeField]
	TValue[] _values;

	void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
	{
		if (_dict == null) { _dict = new Dictionary<TKey,TValue>(); }
		((IDictionary<TKey, TValue>)_dict).Add(item);
	}
	
	bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
	{
        if (_dict == null) { return false; }
		return ((IDictionary<TKey, TValue>)_dict).Contains(item);
	}
	
	void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
        if (_dict == null) { return; }
		((IDictionary<TKey, TValue>)_dict).CopyTo(array, arrayIndex);
	}

	bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
	{
        if (_dict == null) { return false; }
		return ((IDictionary<TKey, TValue>)_dict).Remove(item);
	}
	
	bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return false; } }

	IEnumerator IEnumerable.GetEnumerator() {
        if (_dict == null) { return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator(); }
		return _dict.GetEnumerator();
	}
	
	IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
	{
        if (_dict == null) { return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator(); }
		return _dict.GetEnumerator();
	}

	void ISerializationCallbackReceiver.OnAfterDeserialize()
	{
        if (_keys != null && _values != null)
        {
            // An existing dictionary is cleared rather than replaced, so entries from before the
            // reload do not survive. A new one is presized to the key count.
            if (_dict == null) { _dict = new Dictionary<TKey, TValue>(_keys.Length); }
            else { _dict.Clear(); }

            for (int i = 0; i < _keys.Length; i++)
            {
                // Keys beyond the end of _values get default(TValue); for example, 3 keys and 2
                // values give the third key the default. A repeated key is overwritten by the
                // later index instead of throwing.
                if (i < _values.Length) { _dict[_keys[i]] = _values[i]; }
                else { _dict[_keys[i]] = default(TValue); }
            }
        }

		// Once rebuilt, the arrays are released so the dictionary is the only copy while the
		// object is live.
		_keys = null;
		_values = null;
	}
	
	void ISerializationCallbackReceiver.OnBeforeSerialize()
	{
		// An empty or missing dictionary is written as null arrays, which OnAfterDeserialize
		// skips, leaving _dict untouched.
		if (_dict == null || _dict.Count == 0)
		{
			_keys = null;
			_values = null;
			return;
		}

		int n = _dict.Count;
		_keys = new TKey[n];
		_values = new TValue[n];

		int i = 0;
		// A single enumeration fills both arrays at the same index, keeping each key aligned with
		// its value.
		using (var e = _dict.GetEnumerator())
		{
			while (e.MoveNext())
			{
				_keys[i] = e.Current.Key;
				_values[i] = e.Current.Value;
				i++;
			}
		}
	}
    #endregion

    #region Wrapped

	public int Count { get { return _dict != null ? _dict.Count : 0; } }

	public void Add(TKey key, TValue value) {
		if (_dict == null) { _dict = new Dictionary<TKey,TValue>(); }
		_dict.Add(key, value);
	}
	
	public bool ContainsKey(TKey key) {
		if (_dict == null) { return false; }
		return _dict.ContainsKey(key);
	}
	
	public ICollection<TKey> Keys {
		get
		{
			// The getter creates the dictionary so the returned collection is a live view of the
			// instance that later writes go to.
			if (_dict == null) { _dict = new Dictionary<TKey,TValue>(); }
			return _dict.Keys;
		}
	}
	
	public bool Remove(TKey key) {
		if (_dict == null) { return false; }
		return _dict.Remove(key);
	}
	
	public bool TryGetValue(TKey key, out TValue value) {
		if (_dict == null) { value = default(TValue); return false; }
		return _dict.TryGetValue(key, out value);
	}
	
	public ICollection<TValue> Values {
		get
		{
            if (_dict == null) { _dict = new Dictionary<TKey, TValue>(); }
			return _dict.Values;
		}
	}
	
	public TValue this[TKey key] {
		get
		{
			// With no dictionary the getter throws just as a missing key would, while the setter
			// creates the dictionary and then adds or overwrites the key.
			if (_dict == null) { throw new KeyNotFoundException(); }
			return _dict[key];
		}
		set
		{
			if (_dict == null) { _dict = new Dictionary<TKey, TValue>(); }
			_dict[key] = value;
		}
	}

	public void Clear() {
		if (_dict != null) { _dict.Clear(); }
	}
	
	public Dictionary<TKey,TValue>.Enumerator GetEnumerator() {
		// When the dictionary is null this returns an enumerator over a throwaway empty
		// dictionary, without creating _dict.
		if (_dict == null) { return (new Dictionary<TKey,TValue>()).GetEnumerator(); }
		return _dict.GetEnumerator();
	}
    #endregion
}
