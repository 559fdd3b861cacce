// Stand-in for Odin Serializer's DataFormat; the stand-in serializer writes the same text for every value.
namespace Sirenix.Serialization
{
	public enum DataFormat
	{
		Binary = 0,
		JSON = 1,
		Nodes = 2
	}
}
