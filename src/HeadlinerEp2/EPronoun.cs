namespace HeadlinerEp2
{
	/// <summary>
	/// The player's pronoun, chosen at player creation and read by the text preparers.
	/// </summary>
	public enum EPronoun
	{
		He,
		She,
		They
	}
}
