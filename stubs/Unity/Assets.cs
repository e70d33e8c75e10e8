// Stand-in for Unity's value types, assets, audio and saved settings: the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static Vector3 one => new Vector3 (1, 1, 1);

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4 (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public static implicit operator Color (Vector4 v)
		{
			return new Color { r = v.x, g = v.y, b = v.z, a = v.w };
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion Euler (float x, float y, float z)
		{
			return new Quaternion { eulerAngles = new Vector3 (x, y, z) };
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
		{
			// rect and pivot are ignored here, while Unity cuts the sprite from that rect of the
			// texture and sets its pivot.
			return new Sprite { name = texture.name, texture = texture };
		}
	}

	/// <summary>A blank texture of a size; ReadPixels has no screen to read, so it stays blank.</summary>
	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels (Rect source, int destX, int destY)
		{
		}

		public void Apply ()
		{
		}

		public byte[] EncodeToPNG ()
		{
			var png = new MemoryStream ();
			png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk (png, "IHDR", BigEndian (width).Concat (BigEndian (height)).Concat (new byte[] { 8, 2, 0, 0, 0 }).ToArray ());
			var pixels = new MemoryStream ();
			using (var zlib = new ZLibStream (pixels, CompressionLevel.Optimal))
				zlib.Write (new byte[(width * 3 + 1) * height]);
			Chunk (png, "IDAT", pixels.ToArray ());
			Chunk (png, "IEND", new byte[0]);
			return png.ToArray ();
		}

		static byte[] BigEndian (long value)
		{
			return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		static void Chunk (Stream png, string type, byte[] data)
		{
			byte[] body = type.Select (c => (byte)c).Concat (data).ToArray ();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write (BigEndian (data.Length));
			png.Write (body);
			png.Write (BigEndian (~crc));
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing aloud; it keeps the state a player would hear.</summary>
	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		bool paused;

		public void Play ()
		{
			isPlaying = true;
			paused = false;
		}

		public void Pause ()
		{
			paused = isPlaying || paused;
			isPlaying = false;
		}

		public void UnPause ()
		{
			isPlaying = isPlaying || paused;
			paused = false;
		}

		public void Stop ()
		{
			isPlaying = paused = false;
		}
	}

	public class WWWForm
	{
		public Dictionary<string, byte[]> files = new Dictionary<string, byte[]> ();

		public void AddBinaryData (string fieldName, byte[] contents, string fileName)
		{
			files [fieldName] = contents;
		}
	}

	/// <summary>Assets from the Resources folder beside the program; the asset name is the file name.</summary>
	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object> ();

		public static T Load<T> (string path) where T : Object, new()
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", Path.GetDirectoryName (path));
			string file = Directory.Exists (folder) ? Directory.GetFiles (folder, Path.GetFileName (path) + ".*").FirstOrDefault () : null;
			if (file == null)
				return null;
			// The file's contents are never read: the asset is an empty object named after the
			// file, cached by file and type, while Unity loads the asset's data.
			if (!loaded.TryGetValue (file + typeof(T), out Object asset))
				loaded [file + typeof(T)] = asset = new T { name = Path.GetFileNameWithoutExtension (file) };
			return asset as T;
		}

		public static T[] LoadAll<T> (string path) where T : Object, new()
		{
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (!Directory.Exists (folder))
				return new T[0];
			return Directory.GetFiles (folder).Select (Path.GetFileNameWithoutExtension).Distinct ().OrderBy (n => n, StringComparer.Ordinal)
				.Select (n => Load<T> (path + "/" + n)).ToArray ();
		}
	}

	/// <summary>Settings kept in a file, so they survive a restart as in Unity.</summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists (path)
			? File.ReadAllLines (path).Select (l => l.Split ('\t')).ToDictionary (p => p [0], p => p [1])
			: new Dictionary<string, string> ();

		public static string GetString (string key)
		{
			return Values.TryGetValue (key, out string value) ? value : "";
		}

		public static int GetInt (string key)
		{
			return int.TryParse (GetString (key), out int value) ? value : 0;
		}

		public static void SetString (string key, string value)
		{
			Values [key] = value;
			// Each set rewrites the whole file at once, while Unity keeps changes in memory until
			// Save is called or the game quits.
			Save ();
		}

		public static void SetInt (string key, int value)
		{
			SetString (key, value.ToString ());
		}

		public static void Save ()
		{
			File.WriteAllLines (path, Values.Select (p => p.Key + "\t" + p.Value));
		}

		public static void DeleteAll ()
		{
			values = new Dictionary<string, string> ();
			Save ();
		}
	}
}
