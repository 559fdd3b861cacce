/*
 * A key/value pair Unity can serialize, for use where a generic KeyValuePair cannot be stored. It
 * is subclassed with concrete types, as the achievement maps do.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace K
{
	[Serializable]
	public abstract class CKeyValuePair<TKey, TValue> where TKey : IEquatable<TKey>
	{
		[SerializeField] TKey _key;
		[SerializeField] TValue _value;

		public CKeyValuePair()
		{

		}

		public CKeyValuePair( TKey key, TValue value )
		{
			Key = key;
			Value = value;
		}

		public TKey Key 
		{
			get { return _key; }
			set { _key = value; }
		}
		public TValue Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Returns a new KeyValuePair holding the current Key and Value.
		/// </summary>
		public KeyValuePair<TKey, TValue> AsKeyValuePair()
		{
			return new KeyValuePair<TKey, TValue>( Key, Value );
		}
	}
}
