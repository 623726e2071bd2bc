namespace SELVILIN.RPG
{
	/// <summary>
	/// Interface that define an item.
	/// </summary>
	public interface IRPGItem
	{
		int Weight { get; }
	}
}
