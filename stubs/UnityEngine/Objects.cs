// Stand-in for the Unity engine (not Unity's code): the object model. Unity 3 semantics: each
// object runs while its own active flag is set; EngineHost drives the lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;
		string m_szName = string.Empty;

		public virtual string name { get { return m_szName; } set { m_szName = value; } }

		internal virtual bool IsAlive() { return !m_bDestroyed; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && o.IsAlive(); }

		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b))
				return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be cloned here: passing a component throws
			// InvalidCastException, whereas Unity also clones a component's GameObject and returns
			// the copied component.
			return EngineHost.Clone((GameObject)original);
		}

		public static Object Instantiate(Object original, Vector3 vPosition, Quaternion qRotation)
		{
			return EngineHost.Clone((GameObject)original, vPosition, qRotation);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineHost.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject gObj = obj as GameObject ?? ((Component)obj).gameObject;
			gObj.m_bKeep = true;
		}

		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool m_bActive = true;
		internal bool m_bAwoken;
		internal bool m_bKeep;
		internal bool m_bInScene;
		internal readonly List<Component> m_listComponent = new List<Component>();
		readonly Transform m_transform;
		readonly Renderer m_renderer;

		public GameObject(string szName)
		{
			name = szName;
			m_transform = (Transform)Attach(new Transform());
			// Every object gets a Renderer in this stub, so renderer is never null, unlike Unity,
			// where renderer is null on an object that has no Renderer.
			m_renderer = (Renderer)Attach(new Renderer());
			EngineHost.Register(this);
		}

		public GameObject() : this("New Game Object") { }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public Renderer renderer { get { return m_renderer; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		/// <summary>Only the object's own flag: a parent's flag does not stop its children.</summary>
		public bool active
		{
			get { return m_bActive; }
			set
			{
				if (m_bActive == value)
					return;
				m_bActive = value;
				EngineHost.OnActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool bActive)
		{
			active = bActive;
			foreach (Transform child in transform.m_listChild.ToArray())
				child.gameObject.SetActiveRecursively(bActive);
		}

		internal Component Attach(Component c)
		{
			c.m_gObj = this;
			m_listComponent.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_listComponent)
				if (c is T && !c.m_bDestroyed)
					return (T)c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectComponents(list);
			return list.ToArray();
		}

		void CollectComponents<T>(List<T> list) where T : Component
		{
			// Inactive objects and destroyed components are collected too, unlike Unity, whose
			// GetComponentsInChildren by default skips inactive ones.
			foreach (Component c in m_listComponent)
				if (c is T)
					list.Add((T)c);
			foreach (Transform child in transform.m_listChild)
				child.gameObject.CollectComponents(list);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			EngineHost.OnComponentAdded(c);
			return c;
		}

		/// <summary>Calls the named method, public or private, on every script of this object.</summary>
		public void SendMessage(string szMethod, object value)
		{
			foreach (Component c in m_listComponent.ToArray())
				if (c is MonoBehaviour)
					EngineHost.Invoke((MonoBehaviour)c, szMethod, value);
		}

		/// <summary>The first active scene object with this name, or null.</summary>
		public static GameObject Find(string szName)
		{
			// Only a bare name is matched, unlike Unity, where a name containing "/" is followed
			// as a path through the hierarchy.
			foreach (GameObject gObj in EngineHost.SceneObjects())
				if (gObj.m_bActive && gObj.name == szName)
					return gObj;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string szTag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject gObj in EngineHost.SceneObjects())
				if (gObj.m_bActive && gObj.tag == szTag)
					list.Add(gObj);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gObj;

		internal override bool IsAlive() { return base.IsAlive() && !ReferenceEquals(m_gObj, null) && !m_gObj.m_bDestroyed; }

		public GameObject gameObject { get { return m_gObj; } }
		public Transform transform { get { return m_gObj.transform; } }
		public Renderer renderer { get { return m_gObj.renderer; } }
		public Camera camera { get { return m_gObj.camera; } }
		public AudioSource audio { get { return m_gObj.audio; } }
		public ParticleEmitter particleEmitter { get { return m_gObj.particleEmitter; } }
		public override string name { get { return m_gObj.name; } set { m_gObj.name = value; } }
		public string tag { get { return m_gObj.tag; } set { m_gObj.tag = value; } }

		public T GetComponent<T>() where T : Component { return m_gObj.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gObj.GetComponentsInChildren<T>(); }

		/// <summary>Copies the data of a stand-in component into a clone.</summary>
		internal virtual void CopyFrom(Component original) { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string szMethod)
		{
			MethodInfo method = EngineHost.FindMethod(GetType(), szMethod);
			return EngineHost.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), szMethod);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal bool m_bDone;
		internal int m_iFrame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_fSeconds;
		public WaitForSeconds(float fSeconds) { m_fSeconds = fSeconds; }
	}

	/// <summary>World position follows the parent by a kept offset; rotations are kept, never applied. Enumerates its direct children.</summary>
	public sealed class Transform : Component, IEnumerable
	{
		internal Vector3 m_vLocalPosition;
		internal Transform m_parent;
		internal readonly List<Transform> m_listChild = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;

		public Vector3 position
		{
			get { return m_parent == null ? m_vLocalPosition : m_parent.position + m_vLocalPosition; }
			set { m_vLocalPosition = m_parent == null ? value : value - m_parent.position; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 vWorld = position;
				if (m_parent != null)
					m_parent.m_listChild.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_listChild.Add(this);
				position = vWorld;
			}
		}

		public void Translate(Vector3 vMove)
		{
			// The move is added in world space, unlike Unity, whose Translate by default moves
			// along the object's own rotated axes.
			position = position + vMove;
		}

		public IEnumerator GetEnumerator() { return m_listChild.ToArray().GetEnumerator(); }

		/// <summary>A direct child with this name, active or not.</summary>
		public Transform FindChild(string szName)
		{
			// Only a direct child's name is matched, unlike Unity, where a "/" path descends
			// through grandchildren.
			foreach (Transform child in m_listChild)
				if (child.gameObject.name == szName && !child.gameObject.m_bDestroyed)
					return child;
			return null;
		}
	}
}
