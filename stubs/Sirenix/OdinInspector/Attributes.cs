// Stand-ins for the Odin Inspector attributes the game uses: they only mark code for the editor.
using System;

namespace Sirenix.OdinInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class ShowInInspectorAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class ListDrawerSettingsAttribute : Attribute
	{
		public bool ShowIndexLabels { get; set; }
		public bool ShowPaging { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class HorizontalGroupAttribute : Attribute
	{
		public HorizontalGroupAttribute(string group)
		{
			GroupID = group;
		}

		public string GroupID { get; }
	}
}
