// Engine stand-in: sound, animation, particles, renderers, materials, textures and text assets.
// There is no renderer and no sound: these keep their state only.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AudioClip : Object { public float length; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		/// <summary>
		/// The delay is ignored here and the source counts as playing at once, unlike Unity, which
		/// starts the clip only after the delay.
		/// </summary>
		public void PlayDelayed(float delay) { isPlaying = true; }
		public void PlayOneShot(AudioClip c) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed = 1f;
		/// <summary>The last state asked for, by Play or by a trigger.</summary>
		public string state = "";
		/// <summary>
		/// This returns the string's .NET hash code, which differs from the hash Unity's
		/// Animator.StringToHash gives for the same name.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void SetTrigger(string name) { parameters[name] = true; state = name; }
		public void ResetTrigger(string name) { parameters[name] = false; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void Play(string name) { state = name; }
		public void Play(int hash) { state = hash.ToString(); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Texture : Object { public int width, height; public FilterMode filterMode; }

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

	public class Texture2D : Texture
	{
		public byte[] data;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>Keeps the image bytes; nothing is decoded.</summary>
		public bool LoadImage(byte[] bytes) { data = bytes; return bytes != null; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public int renderQueue = 3000;
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { mainTexture = source.mainTexture; renderQueue = source.renderQueue; color = source.color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Reading material hands back the shared material itself, unlike Unity, which gives the
		/// renderer its own copy on first access.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object { }

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
	}
}
