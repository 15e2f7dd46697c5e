// Stand-in for the Unity engine's objects and components: only the members that the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum PrimitiveType { Cube }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class Object
	{
		[NonSerialized]
		internal bool destroyed;

		internal virtual bool Alive => !destroyed;

		// A destroyed object compares equal to null and is false
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.Alive;
		public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);

		// Goes at the end of the frame, with its children
		public static void Destroy(GameObject obj)
		{
			Engine.Doomed.Add(obj);
		}

		// Clones the whole object with its children and components; references inside the original point inside the clone
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			GameObject clone = Copy(original as GameObject ?? ((Component)original).gameObject, map);
			foreach (var pair in map.Where(p => p.Key is Component))
			{
				CopyFields(pair.Key, pair.Value, map);
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation.value;
			return map[original];
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(original.name) { tag = original.tag };
			clone.SetActive(original.activeSelf);
			map[original] = clone;
			foreach (Component c in original.components)
			{
				map[c] = c is Transform ? clone.transform : clone.AddComponent(c.GetType());
			}
			foreach (Transform child in original.transform.children)
			{
				Copy(child.gameObject, map).transform.parent = clone.transform;
			}
			return clone;
		}

		// As Unity's serialization: the scripts' public fields and the engine's own state, not what is marked NonSerialized
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
					{
						object value = f.GetValue(from);
						f.SetValue(to, value is Object o && map.TryGetValue(o, out Object inClone) ? inClone : value);
					}
				}
			}
		}
	}

	public class GameObject : Object
	{
		public string name;
		public string tag = "Untagged";
		[NonSerialized]
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			// Only sets the flag: unlike Unity, no OnEnable or OnDisable is called on the object's
			// scripts.
			activeSelf = value;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// A 1x1x1 cube with a BoxCollider and a Renderer
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			go.AddComponent<BoxCollider>();
			go.AddComponent<Renderer>().material = new Material();
			return go;
		}

		public static GameObject Find(string name)
		{
			// Matches the name alone, so a path with slashes finds nothing here, unlike Unity,
			// which walks the hierarchy.
			return Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array here, unlike Unity, which throws.
			return Engine.Objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		[field: NonSerialized]
		public GameObject gameObject { get; internal set; }

		internal override bool Alive => gameObject.Alive;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Kept per transform and never combined with the parent's, so moving a parent leaves its
		/// children in place here, unlike Unity, where position is in world space and children
		/// follow their parent.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal System.Numerics.Quaternion rotation = System.Numerics.Quaternion.Identity;
		[NonSerialized]
		Transform parentTransform;
		[NonSerialized]
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		// Degrees, turned about z, then x, then y
		public Vector3 eulerAngles
		{
			set => rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(value.y * MathF.PI / 180, value.x * MathF.PI / 180, value.z * MathF.PI / 180);
		}

		// Turns the forward axis (z) to face the point
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			float length = Vector3.Distance(worldPosition, position);
			if (length > 0)
			{
				rotation = System.Numerics.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(d.x, d.z), -MathF.Asin(d.y / length), 0);
			}
		}

		// Moves along the object's own axes
		public void Translate(Vector3 translation)
		{
			var moved = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(translation.x, translation.y, translation.z), rotation);
			position += new Vector3(moved.X, moved.Y, moved.Z);
		}

		// A direct child, active or not
		public Transform Find(string name)
		{
			// A path with slashes is not followed here, unlike Unity.
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized]
		internal bool started;

		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
	}

	public class Material
	{
		public Color color;

		public Material()
		{
		}

		public Material(Material source)
		{
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[NonSerialized]
		bool own;

		// This renderer's own copy, made at first use, as in Unity
		public Material material
		{
			get
			{
				if (!own && shared != null)
				{
					shared = new Material(shared);
					own = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				own = false;
			}
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		// Looks straight down (-y): a screen of 1280x720 pixels, (0,0) at the bottom left, 60 degrees of vertical view
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = position.z * MathF.Tan(MathF.PI / 6) / 360;
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x - 640) * unitsPerPixel, c.y - position.z, c.z + (position.y - 360) * unitsPerPixel);
		}
	}
}
