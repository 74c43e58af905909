// Stands in for the Unity engine: UnityEngine.UI.InputField; typed text arrives through SetText and shows in its Text child.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string m_Text = "";
		[System.NonSerialized] bool m_AllowInput;
		Text m_TextComponent;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				// Shown in the text component: the 'Text' child of Unity's default field, which a blank placeholder grows.
				Transform t = m_TextComponent == null ? transform.Find("Text") : null;
				if (t != null)
					m_TextComponent = t.GetComponent<Text>();
				if (m_TextComponent != null)
					m_TextComponent.text = m_Text;
			}
		}

		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
				m_AllowInput = true;
		}

		// Ending the edit submits the text, as leaving the field does in Unity.
		public void DeactivateInputField()
		{
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			onEndEdit.Invoke(m_Text);
		}

		internal override bool SetText(string text)
		{
			if (!IsActive() || !IsInteractable())
				return false;
			this.text = text;
			m_AllowInput = false;
			onEndEdit.Invoke(m_Text);
			return true;
		}

		internal override string Describe()
		{
			return m_Text.Replace("\n", "\\n");
		}
	}
}
