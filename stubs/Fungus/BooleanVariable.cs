// Stand-in for Fungus's BooleanVariable: a flowchart variable holding a bool.
namespace Fungus
{
	public class BooleanVariable : VariableBase<bool>
	{
	}
}
