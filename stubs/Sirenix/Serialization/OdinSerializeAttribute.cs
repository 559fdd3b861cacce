// Stand-in for Odin Serializer's OdinSerializeAttribute: marks a non-public field to be saved.
using System;

namespace Sirenix.Serialization
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class OdinSerializeAttribute : Attribute
	{
	}
}
