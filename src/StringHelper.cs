public static class StringHelper
{
	/// <summary>Wraps the text in a rich-text colour tag.</summary>
	public static string WrapInColor(this string text, string color)
	{
		return "<color=" + color + ">" + text + "</color>";
	}
}
