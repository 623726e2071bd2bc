// Stand-in for Procedural Worlds Gaia's standalone sky (Gaia is not available here): the time of day
// held as values; no sky is drawn.
namespace Gaia
{
	[System.Serializable]
	public class GaiaTimeOfDay
	{
		public int m_todHour;
		public float m_todMinutes;
	}

	public class PWSkyStandalone : UnityEngine.MonoBehaviour
	{
		public GaiaTimeOfDay m_gaiaTimeOfDay = new GaiaTimeOfDay();

		/// <summary>Gaia re-lights the sky from m_gaiaTimeOfDay here; nothing is lit in the stand-in.</summary>
		public void UpdateGaiaTimeOfDay(bool pIsEditor) { }
	}
}
