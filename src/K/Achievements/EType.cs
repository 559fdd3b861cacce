namespace K.Achievements
{
	/// <summary>
	/// The kind of an achievement: unlocked at once, or after its progress reaches _ProgressMax.
	/// </summary>
	public enum EType
	{
		OneShot,
		Progress
	}
}
