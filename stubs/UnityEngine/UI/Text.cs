// Stands in for the Unity engine: UnityEngine.UI.Text, which keeps its text.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }

		internal override string Describe()
		{
			return m_Text.Replace("\n", "\\n");
		}
	}
}
