// Stand-in for Fungus's Variable: a keyed value held as a component on the flowchart's object and
// listed in Flowchart.Variables.
using UnityEngine;

namespace Fungus
{
	public abstract class Variable : MonoBehaviour
	{
		[SerializeField] protected string key = "";

		public virtual string Key { get { return key; } set { key = value; } }

		/// <summary>The value, boxed, for the flowchart's {$Key} substitution.</summary>
		internal abstract object BoxedValue { get; }
	}
}
