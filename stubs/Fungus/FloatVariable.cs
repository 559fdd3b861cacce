// Stand-in for Fungus's FloatVariable: a flowchart variable holding a float.
namespace Fungus
{
	public class FloatVariable : VariableBase<float>
	{
	}
}
