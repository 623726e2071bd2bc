/*
 * Keeps a scrollable history of dialog lines. Callers reparent line objects under a content
 * container, and each addition starts an asynchronous scroll toward the end. Lines can later be
 * deactivated by name and handed back to a pool queue that the caller owns. The component also
 * shows or hides itself and exposes whether the history button is interactable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVILIN.Async;

namespace SELVILIN.Story
{
	public class DialogHistory : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _content = null;
		[SerializeField]
		private Button _button = null;
		[SerializeField]
		private Scrollbar _scrollBar = null;
		[SerializeField]
		private float _scrollbarUpdateDuration = 1.0f;

		private float _scrollbarUpdateStep;

		public bool Interractable { get => _button.interactable; set => _button.interactable = value; }

		void Awake()
		{
			// Runs in Awake, so it is set before any AddContent call; the default 1.0 over a 0.02
			// fixed step gives 50.
			_scrollbarUpdateStep = _scrollbarUpdateDuration / Time.fixedDeltaTime; 
		}

		/// <summary>
		/// Adds content to the history of the dialogs.
		/// </summary>
		public void AddContent(params Transform[] pContentTransforms)
		{
			for (int i = 0; i < pContentTransforms.Length; ++i)
			{
				// Passing false keeps the line's local position, rotation and scale instead of its
				// world placement.
				pContentTransforms[i].SetParent(_content, false);
			}

			ScrollbarAsync.UpdateScrollBarValueToEnd(_scrollBar, _scrollbarUpdateStep, 0.5f);
		}
		public void AddContent<T>(params T[] pContentComponents) where T : Component
		{
			for (int i = 0; i < pContentComponents.Length; ++i)
			{
				pContentComponents[i].transform.SetParent(_content, false);
			}

			ScrollbarAsync.UpdateScrollBarValueToEnd(_scrollBar, _scrollbarUpdateStep, 0.5f);
		}

		public void ClearText(string pGameObjectNameToRemove, Queue<GameObject> pPoolQueue)
		{
			// Children are only deactivated, never detached, so the child count and indices stay
			// stable during the loop.
			for (int i = 0; i < _content.childCount; ++i)
			{
				GameObject obj = _content.GetChild(i).gameObject;
				// Lines already pooled (inactive) stay out, so the pool holds each line once.
				if (obj.name == pGameObjectNameToRemove && obj.activeSelf)
				{
					obj.SetActive(false);
					pPoolQueue.Enqueue(obj);
				}
			}
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}
		public void OnHistoryBtnClick()
		{
			// Toggles the panel: an open panel closes, a closed one opens.
			if(gameObject.activeSelf)
			{
				Hide();
				return;
			}

			Show();
		}
		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
