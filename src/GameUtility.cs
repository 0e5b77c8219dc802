using UnityEngine;
using System.Collections.Generic;

public static class GameUtility
{
	/// <summary>
	/// Shuffles the list in place (Fisher–Yates).
	/// </summary>
	public static void ShuffleListOrder<T> (List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range (0, i + 1);
			T temp = list [i];
			list [i] = list [j];
			list [j] = temp;
		}
	}
}
