// Stand-in for Fungus's IntegerVariable: a flowchart variable holding a int.
namespace Fungus
{
	public class IntegerVariable : VariableBase<int>
	{
	}
}
