// Stand-in for the Unity engine: not the engine, only the members that src/, the iTween replacement
// and the example call, so that the game code builds and runs in a plain process. Nothing is drawn;
// PlayerLoop.RunFrame is the host's frame, and the host feeds Input and the cameras' sizes.
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		// No scene loads here, so there is nothing to keep.
		public static void DontDestroyOnLoad(Object target)
		{
		}

		// Destroying a component removes it from its GameObject at once; a GameObject, which nothing
		// draws here, stays as it is.
		public static void Destroy(Object target)
		{
			Component component = target as Component;
			if (component != null)
			{
				component.gameObject.components.Remove(component);
				PlayerLoop.behaviours.Remove(component as MonoBehaviour);
			}
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
		}

		public bool activeSelf { get; private set; } = true;

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			if (component is Camera && Camera.main == null)
			{
				Camera.main = component as Camera;
			}
			if (component is MonoBehaviour)
			{
				PlayerLoop.behaviours.Add(component as MonoBehaviour);
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)component;
				}
			}
			return null;
		}

		// Calls the method of that name, private ones too, on each of this object's MonoBehaviours.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour)
				{
					PlayerLoop.Call(component, methodName, value);
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get
			{
				return gameObject.transform;
			}
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		// World and local read the same here: nothing is placed in a world.
		public Vector3 position
		{
			get
			{
				return localPosition;
			}
			set
			{
				localPosition = value;
			}
		}

		public Vector3 eulerAngles
		{
			get
			{
				return localEulerAngles;
			}
			set
			{
				localEulerAngles = value;
			}
		}

		public Transform parent
		{
			get
			{
				return parentTransform;
			}
			set
			{
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount
		{
			get
			{
				return children.Count;
			}
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles = localEulerAngles + eulers;
		}
	}

	public class Animator : Component
	{
		// The state that Play started last; the engine would animate it.
		public string currentState { get; private set; }

		public void Play(string stateName)
		{
			currentState = stateName;
		}
	}

	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Camera : Component
	{
		// The first camera added.
		public static Camera main { get; internal set; }

		// Set by the host, as the screen would.
		public int pixelWidth;
		public int pixelHeight;
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude
		{
			get
			{
				return (float)Math.Sqrt(x * x + y * y + z * z);
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		// The min edges are inside, the max edges outside.
		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// What the device would report; the host feeds it with SetTouches and SetAxis.
	public static class Input
	{
		private static Touch[] touches = new Touch[0];
		private static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount
		{
			get
			{
				return touches.Length;
			}
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			return value;
		}

		public static void SetTouches(params Touch[] current)
		{
			touches = current;
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	// The host's frame, as the engine's player loop runs it.
	public static class PlayerLoop
	{
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		private static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		// For the MonoBehaviours whose GameObject and its parents are active, in the order they were
		// added: Awake once, then Start once, then Update. A component added during the frame begins
		// in the next one.
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			MonoBehaviour[] frame = behaviours.ToArray();
			foreach (MonoBehaviour behaviour in frame)
			{
				if (Live(behaviour) && awoken.Add(behaviour))
				{
					Call(behaviour, "Awake", null);
				}
			}
			foreach (MonoBehaviour behaviour in frame)
			{
				if (Live(behaviour) && awoken.Contains(behaviour) && started.Add(behaviour))
				{
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in frame)
			{
				if (Live(behaviour) && started.Contains(behaviour))
				{
					Call(behaviour, "Update", null);
				}
			}
		}

		private static bool Live(MonoBehaviour behaviour)
		{
			if (!behaviours.Contains(behaviour))
			{
				return false;
			}
			for (Transform t = behaviour.transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeSelf)
				{
					return false;
				}
			}
			return true;
		}

		internal static void Call(Component target, string methodName, object value)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				object[] parameters = method.GetParameters().Length == 0 ? null : new object[] { value };
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, parameters, null);
			}
		}
	}
}
