// Stands in for the Unity engine: UnityEngine.UI.InputField; typed text arrives through SetText.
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

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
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
