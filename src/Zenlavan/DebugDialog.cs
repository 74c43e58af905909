using UnityEngine;
using UnityEngine.UI;

namespace Zenlavan
{
	/// <summary>
	/// A dialog built from code: texts and buttons placed on it by anchor and rect. A button
	/// press reports its parameters as Action.
	/// </summary>
	public class DebugDialog : DialogBase
	{
		public enum Anchor
		{
			None,
			FullStretch,
			MiddleCenter,
			LowerCenter,
			LowerLeft,
			LowerRight,
		}

		public Text AddText(string text, Transform parent, Anchor anchor, Rect rect, Font font, Color color, int fontSize, string name, TextAnchor alignment)
		{
			Text label = addPart<Text>(string.IsNullOrEmpty(name) ? "Text" : name, parent, anchor, rect);
			label.text = text;
			label.font = font;
			label.color = color;
			label.fontSize = fontSize;
			label.alignment = alignment;
			return label;
		}

		/// <summary>
		/// A button with a label; when close is set, a press also closes the dialog.
		/// </summary>
		public Button AddButton(string name, Transform parent, Anchor anchor, Rect rect, Sprite sprite, bool close, Font font, Color color, int fontSize, string label, object[] cbParams)
		{
			Image image = addPart<Image>(name, parent, anchor, rect);
			image.sprite = sprite;
			Button button = image.gameObject.AddComponent<Button>();
			AddText(label, button.transform, Anchor.FullStretch, new Rect(0f, 0f, 0f, 0f), font, color, fontSize, "Text", TextAnchor.MiddleCenter);
			button.onClick.AddListener(() =>
			{
				InvokeCallback(CallbackType.Action, cbParams);
				if (close) Finish();
			});
			return button;
		}

		private T addPart<T>(string name, Transform parent, Anchor anchor, Rect rect) where T : Component
		{
			GameObject go = new GameObject(name);
			RectTransform rt = go.AddComponent<RectTransform>();
			rt.SetParent(parent != null ? parent : transform, false);
			Vector2 min = Vector2.zero;
			Vector2 max = Vector2.one;
			switch (anchor)
			{
			case Anchor.MiddleCenter: min = max = new Vector2(0.5f, 0.5f); break;
			case Anchor.LowerCenter: min = max = new Vector2(0.5f, 0f); break;
			case Anchor.LowerLeft: min = max = Vector2.zero; break;
			case Anchor.LowerRight: min = max = new Vector2(1f, 0f); break;
			}
			rt.anchorMin = min;
			rt.anchorMax = max;
			rt.anchoredPosition = rect.position;
			rt.sizeDelta = rect.size;
			return go.AddComponent<T>();
		}
	}
}
