// Stand-in for the engine's UI Text: the string, font and layout settings of a label (nothing is drawn).
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = "";
		[SerializeField]
		private Font m_Font;
		[SerializeField]
		private int m_FontSize = 14;
		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField]
		private bool m_RichText = true;

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}

		public Font font
		{
			get => m_Font;
			set => m_Font = value;
		}

		public int fontSize
		{
			get => m_FontSize;
			set => m_FontSize = value;
		}

		public TextAnchor alignment
		{
			get => m_Alignment;
			set => m_Alignment = value;
		}

		public bool supportRichText
		{
			get => m_RichText;
			set => m_RichText = value;
		}
	}
}
