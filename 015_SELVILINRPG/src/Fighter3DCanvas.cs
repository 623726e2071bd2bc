/*
 * World-space canvas above a fighter that shows floating event text (damage, dodge, miss) and a
 * life bar. Init must be called first: it records the text's resting position, clears the text,
 * makes both bars fully transparent and makes the canvas face the given camera through its
 * LookAtConstraint. DisplayHit runs the text animation and the life bar fill at the same time.
 * FighterDead animates the bars, waits for any running text and then destroys the whole object.
 */
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI;

namespace SELVILIN.RPG
{
	public class Fighter3DCanvas : MonoBehaviour
	{
		#region Fields

		[SerializeField, Space(10)] TextMeshProUGUI _eventText;
		[SerializeField] Image _lifeBarForeground;
		[SerializeField] Image _lifeBarBackground;
		[SerializeField] Fighter3DCanvasData _data;
		

		Vector3 _textInitialPosition;
		bool _isDisplayingText;

		#endregion

		#region Private methods

		Task UpdateLifeBar(float pValue)
		{
			// The duration grows with the distance to fill. Example: a bar going from 1 to 0.25
			// with LifeBarFillSpeed 2 gets 0.75 * 2 = 1.5, so a larger LifeBarFillSpeed gives a
			// slower fill.
			return _lifeBarForeground.FillUpdateAsync(pValue, Mathf.Abs(pValue - _lifeBarForeground.fillAmount) * _data.LifeBarFillSpeed);
		}

		async Task DisplayText(string pText, Color pColor)
		{
			_eventText.color = pColor;
			_eventText.SetText(pText);

			// The flag stays true for the whole animation so FighterDead can wait for the text
			// before destroying the object.
			_isDisplayingText = true;

			await _eventText.FadeTranslateAsync(_eventText.transform.position + _data.TextMove, _data.TextDuration, _data.TextIteration);

			// The animation moved the text by TextMove, so it is put back at the local position
			// recorded in Init for the next message.
			_eventText.transform.localPosition = _textInitialPosition;

			_isDisplayingText = false;
		}
		
		#endregion

		#region Public methods

		public void Init(Camera pCamera)
		{
			// Must run before any DisplayText, which restores this position after each animation.
			_textInitialPosition = _eventText.transform.localPosition;
			
			_eventText.SetText("");

			_lifeBarForeground.color = _lifeBarForeground.color.SetAplha(0);
			_lifeBarBackground.color = _lifeBarBackground.color.SetAplha(0);
			
			GetComponent<Canvas>().worldCamera = pCamera;

			ConstraintSource source = new ConstraintSource()
			{
				sourceTransform = pCamera.transform,
				weight = 1
			};

			GetComponent<LookAtConstraint>().AddSource(source);
		}

		public Task DisplayCanvas(bool pShowUI)
		{
			// Both bars animate in parallel with the same duration and iteration count. True runs
			// FadeOutAsync, and false runs FadeInAsync, the same call FighterDead makes before
			// destroying the canvas.
			return Task.WhenAll(
				pShowUI
					? new Task[] {_lifeBarForeground.FadeOutAsync(_data.UIDisplayDuration, _data.UiDisplayIteration), _lifeBarBackground.FadeOutAsync(_data.UIDisplayDuration, _data.UiDisplayIteration)}
					: new Task[] {_lifeBarForeground.FadeInAsync(_data.UIDisplayDuration, _data.UiDisplayIteration), _lifeBarBackground.FadeInAsync(_data.UIDisplayDuration, _data.UiDisplayIteration)});
		}

		public async Task DisplayHit(float pDamageValue, float pLifePercent)
		{
			// Positive damage uses DamageColor, and zero or negative uses NoDamageColor. The task
			// ends when both the text and the bar are done.
			await Task.WhenAll(DisplayText(pDamageValue.ToString(), pDamageValue > 0 ? _data.DamageColor : _data.NoDamageColor), UpdateLifeBar(pLifePercent));
		}

		public Task DisplayDodge()
		{
			return DisplayText(LocalizationManager.Instance.RPG("Dodge"), _data.DodgeColor);
		}

		public Task DisplayMiss()
		{
			return DisplayText(LocalizationManager.Instance.RPG("Miss"), _data.MissColor);
		}

		public async Task FighterDead()
		{
			await Task.WhenAll(_lifeBarForeground.FadeInAsync(_data.UIDisplayDuration, _data.UiDisplayIteration), _lifeBarBackground.FadeInAsync(_data.UIDisplayDuration, _data.UiDisplayIteration));

			// Keeps a damage, dodge or miss text that is still animating from being cut off by
			// Destroy.
			await AsyncUtility.WaitWhile(() => _isDisplayingText);
			Destroy(gameObject);
		}
		
		#endregion
	}
}
