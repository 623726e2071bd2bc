// Stand-in for Unity Localization's LocalizeStringEvent (the package is not available here): while
// enabled, it sends its LocalizedString's text to OnUpdateString, and again on each change.
using System;
using UnityEngine.Events;

namespace UnityEngine.Localization.Components
{
	/// <summary>
	/// OnEnable's subscription delivers the text at once; the StringReference setter moves the
	/// subscription to the new string while active.
	/// </summary>
	[Serializable] public class UnityEventString : UnityEvent<string> { }

	public class LocalizeStringEvent : MonoBehaviour
	{
		[SerializeField] private LocalizedString m_StringReference = new LocalizedString();
		[SerializeField] private UnityEventString m_UpdateString = new UnityEventString();

		public LocalizedString StringReference
		{
			get => m_StringReference;
			set
			{
				if (isActiveAndEnabled) m_StringReference.StringChanged -= UpdateString;
				m_StringReference = value;
				if (isActiveAndEnabled) m_StringReference.StringChanged += UpdateString;
			}
		}
		public UnityEventString OnUpdateString { get => m_UpdateString; set => m_UpdateString = value; }

		public void SetEntry(string entryName) => m_StringReference.TableEntryReference = entryName;
		public void RefreshString() => m_StringReference.RefreshString();

		protected virtual void OnEnable() => m_StringReference.StringChanged += UpdateString;
		protected virtual void OnDisable() => m_StringReference.StringChanged -= UpdateString;

		protected virtual void UpdateString(string value) => m_UpdateString.Invoke(value);
	}
}
