// Stand-in for Fungus's VariableBase<T>: a Variable holding a value of one type.
using UnityEngine;

namespace Fungus
{
	public abstract class VariableBase<T> : Variable
	{
		[SerializeField] protected T value;

		public virtual T Value { get { return value; } set { this.value = value; } }

		internal override object BoxedValue { get { return value; } }
	}
}
