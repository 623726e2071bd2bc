/*
 * Fight screen output. Each Write method fetches a localized RPG string by key, with the fighter
 * or target names as arguments. It adds the string as a new text object under the console parent.
 * DisplayNewRound shows a round banner, moves and fades it by the serialized settings, then puts
 * it back hidden and opaque, ready for the next round.
 */
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;


namespace SELVILIN.RPG
{
	public class BaseFightUI : MonoBehaviour
	{
		/// <summary>
		/// Offset the round banner moves by during its animation, relative to where it starts.
		/// </summary>
		[SerializeField] private Vector3 _roundCounterMove = new Vector3(0, -100, 0);
		[SerializeField] private float _roundCounterDuration = 2.0f;
		/// <summary>
		/// Passed to FadeTranslateAsync together with the duration.
		/// </summary>
		[SerializeField] private int _roundCounterIteration = 20;

		[Space(10)]
		[Header("Var ref")]
		[SerializeField] private GameObject _consoleTextPrefab = default;

		[SerializeField] private Transform _consoleTextParent = default;
		[SerializeField] private TextMeshProUGUI _roundCounter = default;

		/// <summary>
		/// The backing field is serialized so the prefab is set in the inspector while code can
		/// only read it.
		/// </summary>
		[field: SerializeField] public GameObject Fighter3DCanvasPrefab { get; private set; }

		#region Text in Console

		private void AddTextToConsole(string pText)
		{
			// Each message creates a new copy of the prefab under the console parent. It is
			// activated only after its text is set, so the prefab itself can stay disabled.
			var lGo = Instantiate(_consoleTextPrefab, _consoleTextParent);

			var lText = lGo.GetComponent<TextMeshProUGUI>();
			lText.SetText(pText);
			lGo.SetActive(true);
		}

		public void WriteTurn(string pFighter)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("NewTurn", pFighter));
		}

		public void WriteNewRound(int pRound)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("NewRound", pRound));
		}

		public void WriteAttackChoosen(string pFighter, string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("AttackChoosen", pFighter, pTarget));
		}

		public void WriteDodgeText(string pTargetName, string pAttackerName)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("DodgeConsole", pTargetName, pAttackerName));
		}

		public void WriteHit(string pTarget)
		{
			// WriteHit and WriteMiss pass an extra true after the target name; how it is used is
			// up to LocalizationManager.RPG.
			AddTextToConsole(LocalizationManager.Instance.RPG("TargetHit", pTarget, true));
		}

		public void WriteMiss(string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("TargetMiss", pTarget, true));
		}

		public void WriteZeroDamageHit()
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("ZeroDamageHit"));
		}

		public void WriteSmallDamageHit(string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("SmallDamageHit", pTarget));
		}

		public void WriteMediumDamageHit(string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("MediumDamageHit", pTarget));
		}

		public void WriteHighDamageHit(string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("HighDamageHit", pTarget));
		}

		public void WriteCriticalDamageHit(string pTarget)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("CriticalDamageHit", pTarget));
		}

		public void WriteFleeCanceled(string pFighter)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("FleeCanceled", pFighter));
		}

		public void WriteFleeAccepted(string pFighter)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("FleeAccepted", pFighter));
		}

		public void WriteFleeRefused(string pFighter)
		{
			AddTextToConsole(LocalizationManager.Instance.RPG("FleeRefused", pFighter));
		}

		public void AddCustomTextToConsole(string message)
		{
			AddTextToConsole(message);
		}

		#endregion Text in Console

		/// <summary>
		/// A caller that awaits this waits for the whole banner animation. With the default
		/// settings the banner slides 100 units down over 2 seconds.
		/// </summary>
		public async Task DisplayNewRound(int pRound)
		{
			var pInitialPosition = _roundCounter.transform.position;
			_roundCounter.gameObject.SetActive(true);
			_roundCounter.SetText(LocalizationManager.Instance.RPG("NewRound", pRound));
			await _roundCounter.FadeTranslateAsync(_roundCounter.transform.position + _roundCounterMove, _roundCounterDuration, _roundCounterIteration);
			// Restoring the stored position, hiding the banner and resetting alpha to 1 lets the
			// next call start from the same place, fully visible.
			_roundCounter.transform.position = pInitialPosition;
			_roundCounter.gameObject.SetActive(false);
			_roundCounter.color = _roundCounter.color.SetAplha(1);
		}

		/// <summary>
		/// Five damage grades, from None to Critical.
		/// </summary>
		public enum DamageTaken
		{
			None,
			Small,
			Medium,
			Heavy,
			Critical,
		}
	}
}
