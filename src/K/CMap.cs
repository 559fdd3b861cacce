using System;
using System.Collections.Generic;
using UnityEngine;

namespace K
{
	//! Serializable map that keeps insertion order; TKVP is the stored pair type, keys are matched with the comparer given to the constructor.
	[Serializable]
	public class CMap<TKVP, TKey, TValue>
		where TKVP : CKeyValuePair<TKey, TValue>, new()
		where TKey : IEquatable<TKey>
	{
		[SerializeField] protected List<TKVP>			_Pairs = new List<TKVP>();

		[NonSerialized] protected IEqualityComparer<TKey>		_Comparer;
		[NonSerialized] protected Dictionary<TKey, TKVP>		_Index;

		public CMap(IEqualityComparer<TKey> inComparer)
		{
			_Comparer = inComparer ?? EqualityComparer<TKey>.Default;
		}

		public int Count
		{
			get { return GetIndex().Count; }
		}

		/// <summary>
		/// Pairs in the order their keys were first added.
		/// </summary>
		public IReadOnlyList<TKVP> KeyValuePairs
		{
			get
			{
				GetIndex();
				return _Pairs;
			}
		}

		/// <summary>
		/// Adding a key that is already present replaces its value and keeps its place and spelling.
		/// </summary>
		public void Add(TKey inKey, TValue inValue)
		{
			if (inKey == null)
			{
				throw new ArgumentNullException("inKey");
			}

			TKVP _Pair;
			if (GetIndex().TryGetValue(inKey, out _Pair))
			{
				_Pair.Value = inValue;
				return;
			}

			_Pair = new TKVP();
			_Pair.Key = inKey;
			_Pair.Value = inValue;
			_Pairs.Add(_Pair);
			_Index.Add(inKey, _Pair);
		}

		public bool TryGetValue(TKey inKey, out TValue oValue)
		{
			TKVP _Pair;
			if (inKey != null && GetIndex().TryGetValue(inKey, out _Pair))
			{
				oValue = _Pair.Value;
				return true;
			}
			oValue = default(TValue);
			return false;
		}

		public bool ContainsKey(TKey inKey)
		{
			return inKey != null && GetIndex().ContainsKey(inKey);
		}

		public bool Remove(TKey inKey)
		{
			TKVP _Pair;
			if (inKey == null || !GetIndex().TryGetValue(inKey, out _Pair))
			{
				return false;
			}
			_Index.Remove(inKey);
			_Pairs.Remove(_Pair);
			return true;
		}

		public void Clear()
		{
			GetIndex().Clear();
			_Pairs.Clear();
		}

		/// <summary>
		/// The index is not serialized: it is rebuilt when the serialized list no longer matches it
		/// (after deserialization or inspector edits). Null pairs are dropped, a later duplicate key wins.
		/// </summary>
		protected Dictionary<TKey, TKVP> GetIndex()
		{
			if (_Pairs == null)
			{
				_Pairs = new List<TKVP>();
			}
			if (_Comparer == null)
			{
				_Comparer = EqualityComparer<TKey>.Default;
			}
			if (_Index != null && _Index.Count == _Pairs.Count)
			{
				return _Index;
			}

			_Index = new Dictionary<TKey, TKVP>(_Comparer);
			List<TKVP> _Ordered = new List<TKVP>(_Pairs.Count);
			foreach (TKVP _Pair in _Pairs)
			{
				if (_Pair == null || _Pair.Key == null)
				{
					continue;
				}

				TKVP _Existing;
				if (_Index.TryGetValue(_Pair.Key, out _Existing))
				{
					_Existing.Value = _Pair.Value;
				}
				else
				{
					_Index.Add(_Pair.Key, _Pair);
					_Ordered.Add(_Pair);
				}
			}
			_Pairs = _Ordered;
			return _Index;
		}
	}
}
