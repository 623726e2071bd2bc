namespace SELVILIN.RPG
{
	/// <summary>
	/// Something that is male or female (a fighter's voice and texts).
	/// </summary>
	public interface IMale
	{
		bool Male { get; }
	}
}
