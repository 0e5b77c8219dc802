using UnityEngine;

public static class MathUtilt
{
	/// <summary>
	/// Gives the sprite its pixel size, then scales it to fit a size x size box keeping its aspect.
	/// </summary>
	public static void MakeSpritePrefect (UISprite sprite, int size)
	{
		sprite.MakePixelPerfect ();
		int width = sprite.width;
		int height = sprite.height;
		int longest = Mathf.Max (width, height);
		if (longest <= 0)
			return;
		float scale = (float)size / longest;
		sprite.width = Mathf.FloorToInt (width * scale + 0.5f);
		sprite.height = Mathf.FloorToInt (height * scale + 0.5f);
	}
}
