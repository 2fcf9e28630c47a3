// Stand-in for the Unity engine (rendering and sound): blank named assets and components that keep state; sound prints what plays.
using System;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Font : Object { }

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Vector2 mainTextureOffset { get; set; }

		/// <summary>
		/// The property name is ignored, so every call sets mainTextureOffset, whereas Unity sets
		/// the offset of the named texture property.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 value)
		{
			mainTextureOffset = value;
		}
	}

	public class Renderer : Component
	{
		[NonSerialized] Material instance;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material material
		{
			get { return instance ?? (instance = new Material { name = name + " (Instance)" }); }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null)
				return;
			isPlaying = true;
			Console.Out.WriteLine("play " + clip.name);
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public bool isPaused
		{
			get { return false; }
		}

		public bool isStopped
		{
			get { return !isPlaying; }
		}

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear() { }
	}

	public class BoxCollider2D : Behaviour { }
}
