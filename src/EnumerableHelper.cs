using System.Collections.Generic;

public static class EnumerableHelper
{
	/// <summary>A random item of the list.</summary>
	public static T Random<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
