using UnityEngine;

/// <summary>
/// The game's art and sound: named blank placeholders.
/// </summary>
public static class Art
{
	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
