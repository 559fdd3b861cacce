// Stand-in for Fungus's CommandInfo attribute: names a command's category and title; it only marks code.
using System;

namespace Fungus
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CommandInfoAttribute : Attribute
	{
		public CommandInfoAttribute(string category, string commandName, string helpText)
		{
			Category = category;
			CommandName = commandName;
			HelpText = helpText;
		}

		public string Category { get; set; }
		public string CommandName { get; set; }
		public string HelpText { get; set; }
	}
}
