// Stand-in for the Unity engine's audio, camera, lights, renderers, particles and textures. There
// is no sound device and no renderer: clips are placeholders with a name and a length, and
// textures are blank.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	/// <summary>Plays for the clip's length, or until stopped when looping, and prints the clip it starts.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float endTime;

		public bool isPlaying { get { return playing && (loop || Time.time < endTime); } }

		public void Play()
		{
			playing = clip != null;
			if (!playing)
				return;
			endTime = Time.time + clip.length;
			Engine.Log("[sound] " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			if (isPlaying)
				Engine.Log("[sound] " + clip.name + " stopped");
			playing = false;
		}
	}

	public class AudioListener : Behaviour { }

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Gizmos
	{
		/// <summary>
		/// Draws nothing; Unity draws a wire sphere in the editor's scene view.
		/// </summary>
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>Orthographic, one world unit to a pixel, its position at the centre of the screen.</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(p.x - c.x + Screen.width / 2f, p.y - c.y + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(v.x * Screen.width - Screen.width / 2f + c.x, v.y * Screen.height - Screen.height / 2f + c.y, v.z + c.z);
		}
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component
	{
		Material own;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		/// <summary>Reading it gives this renderer its own material.</summary>
		public Material material { get { return own ?? (own = new Material()); } }
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startRotation;
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Reads the size from the PNG header; the pixels stay blank.</summary>
		public bool LoadImage(byte[] data)
		{
			// Only PNG is accepted and no pixels are decoded; Unity's LoadImage also takes JPG and
			// fills the texture with the image.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			return true;
		}

		/// <summary>A blank (transparent) PNG of the texture's size.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[1 + width * 4];
				for (int y = 0; y < height; y++)
					z.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] buffer = new byte[data.Length + 12];
			WriteInt(buffer, 0, data.Length);
			for (int i = 0; i < 4; i++)
				buffer[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buffer, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= buffer[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteInt(buffer, 8 + data.Length, (int)~crc);
			s.Write(buffer, 0, buffer.Length);
		}

		static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static int ReadInt(byte[] b, int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// Min and max are dropped; Unity's attribute keeps them as fields for the inspector's
		/// slider.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
