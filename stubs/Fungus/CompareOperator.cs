// Stand-in for Fungus's CompareOperator: how an If compares its variable with its value.
namespace Fungus
{
	public enum CompareOperator
	{
		Equals,
		NotEquals,
		LessThan,
		GreaterThan,
		LessThanOrEquals,
		GreaterThanOrEquals
	}
}
