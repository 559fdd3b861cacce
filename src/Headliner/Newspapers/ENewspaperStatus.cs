namespace Headliner.Newspapers
{
	/// <summary>
	/// What the player did with a paper in the office: nothing yet, stamped approved or stamped banned.
	/// </summary>
	public enum ENewspaperStatus
	{
		Unstamped,
		Approved,
		Banned
	}
}
