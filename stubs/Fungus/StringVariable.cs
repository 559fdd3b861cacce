// Stand-in for Fungus's StringVariable: a flowchart variable holding a string.
namespace Fungus
{
	public class StringVariable : VariableBase<string>
	{
	}
}
