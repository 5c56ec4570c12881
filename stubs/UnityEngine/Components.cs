// Stand-in for the Unity engine (not Unity's code): components and assets, mostly data holders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int iWidth, int iHeight) { width = iWidth; height = iHeight; }
	}

	public class TextAsset : Object
	{
		public string text = string.Empty;
	}

	public class Shader : Object
	{
		public static Shader Find(string szName)
		{
			Shader shader = new Shader();
			shader.name = szName;
			return shader;
		}
	}

	/// <summary>"_MainTex" names the same texture, offset and scale as the main properties.</summary>
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = new Vector2(0, 0);
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Shader shader;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			shader = source.shader;
		}

		public void SetTexture(string szProperty, Texture tex) { mainTexture = tex; }
		public void SetTextureOffset(string szProperty, Vector2 vOffset) { mainTextureOffset = vOffset; }
		public void SetTextureScale(string szProperty, Vector2 vScale) { mainTextureScale = vScale; }
	}

	/// <summary>Every GameObject has one. `material` is copied from `sharedMaterial` on first use.</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_matShared;
		Material m_matOwn;

		public Material material
		{
			get
			{
				if (m_matOwn == null)
					m_matOwn = m_matShared != null ? new Material(m_matShared) : new Material();
				return m_matOwn;
			}
			set { m_matOwn = value; m_matShared = value; }
		}

		public Material sharedMaterial
		{
			get { return m_matOwn ?? m_matShared; }
			set { m_matShared = value; m_matOwn = null; }
		}

		internal override void CopyFrom(Component original)
		{
			Renderer r = (Renderer)original;
			enabled = r.enabled;
			sharedMaterial = r.sharedMaterial;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;

		internal override void CopyFrom(Component original) { text = ((TextMesh)original).text; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;

		public Rigidbody() { }

		internal override void CopyFrom(Component original) { isKinematic = ((Rigidbody)original).isKinematic; }
	}

	public class ParticleEmitter : Component
	{
		public int m_iClearCount;

		public void ClearParticles() { m_iClearCount++; }
	}

	/// <summary>A box centred on its object, sized by the host in world units.</summary>
	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override void CopyFrom(Component original) { size = ((Collider)original).size; }
	}

	/// <summary>Orthographic, one world unit a screen pixel, the screen centre on the camera's x,y.</summary>
	public class Camera : Component
	{
		public Rect rect = new Rect(0, 0, 1, 1);

		public Vector3 ScreenToWorldPoint(Vector3 vScreen)
		{
			Vector3 vCam = transform.position;
			return new Vector3(vCam.x + vScreen.x - Screen.width * 0.5f, vCam.y + vScreen.y - Screen.height * 0.5f, vCam.z + vScreen.z);
		}

		public Ray ScreenPointToRay(Vector3 vScreen)
		{
			Vector3 vWorld = ScreenToWorldPoint(new Vector3(vScreen.x, vScreen.y, 0));
			return new Ray(vWorld, new Vector3(0, 0, 1));
		}

		internal override void CopyFrom(Component original) { rect = ((Camera)original).rect; }
	}

	public class AudioClip : Object
	{
		public float length;

		/// <summary>Stand-in only: the host makes placeholder clips with a name and a length.</summary>
		public AudioClip(string szName, float fLength) { name = szName; length = fLength; }
	}

	/// <summary>`time` advances while a clip plays, and stops or loops at its end.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float time;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = clip != null;
			if (isPlaying)
				EngineHost.Record("sound " + clip.name + " at " + volume.ToString("0.##"));
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		internal void Advance(float fDelta)
		{
			if (!isPlaying || clip == null)
				return;
			time += fDelta;
			if (time < clip.length)
				return;
			if (loop && clip.length > 0)
				time %= clip.length;
			else
				Stop();
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 vPosition, float fVolume)
		{
			if (clip != null)
				EngineHost.Record("sound " + clip.name + " at " + fVolume.ToString("0.##"));
		}

		internal override void CopyFrom(Component original)
		{
			AudioSource a = (AudioSource)original;
			clip = a.clip; volume = a.volume; loop = a.loop;
		}
	}

	public class GUIStyle
	{
		public string name = string.Empty;
	}

	public class GUISkin : Object
	{
		public readonly Dictionary<string, GUIStyle> m_dicStyle = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string szName)
		{
			GUIStyle style;
			if (!m_dicStyle.TryGetValue(szName, out style))
			{
				Debug.Log("Unable to find style '" + szName + "' in skin '" + name + "'");
				style = new GUIStyle();
			}
			return style;
		}
	}
}
