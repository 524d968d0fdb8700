// Stand-in for the engine's scripting types (UnityEngine) that the scripts in src/ call: objects,
// components, transforms, physics bodies, audio and the plain value types. It draws nothing and
// simulates no physics; the frame loop that drives it is in FrameLoop.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static implicit operator bool (Object o)
		{
			return o != null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		/// <summary>
		/// Any text is accepted as a tag in this stub, unlike Unity, which throws when an object is
		/// given a tag not defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform> ();
			FrameLoop.Objects.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public bool CompareTag (string value)
		{
			return tag == value;
		}

		/// <summary>
		/// A method that no component has is skipped silently here, unlike Unity, whose default
		/// SendMessage option logs an error when nothing receives the message.
		/// </summary>
		public void SendMessage (string methodName, object value)
		{
			foreach (Component component in components.ToArray ())
				FrameLoop.Send (component, methodName, value);
		}

		public static GameObject Find (string name)
		{
			return FrameLoop.Objects.FirstOrDefault (o => o.activeInHierarchy && o.name == name);
		}

		/// <summary>
		/// The tag is not checked against a tag list here, so an undefined tag gives null or a
		/// matching object; Unity throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FrameLoop.Objects.FirstOrDefault (o => o.activeInHierarchy && o.tag == tag);
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (IEnumerator routine)
		{
			FrameLoop.StartCoroutine (routine);
		}

		public void StopCoroutine (IEnumerator routine)
		{
			FrameLoop.StopCoroutine (routine);
		}

		public void Invoke (string methodName, float time)
		{
			FrameLoop.Invoke (this, methodName, time);
		}

		public static void print (object message)
		{
			System.Console.WriteLine (message);
		}
	}

	/// <summary>
	/// Position and rotation relative to the parent; scale is kept but not applied to children.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3 (1f, 1f, 1f);
		N.Quaternion localRotation = N.Quaternion.Identity;
		public Transform parent { get; private set; }

		N.Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + N.Vector3.Transform (localPosition, parent.rotation); }
		}

		public Vector3 forward { get { return N.Vector3.Transform (N.Vector3.UnitZ, rotation); } }

		/// <summary>Degrees about x, y and z (0 to 360), as Rotate takes them.</summary>
		public Vector3 eulerAngles {
			get {
				N.Vector3 f = forward, r = N.Vector3.Transform (N.Vector3.UnitX, rotation), u = N.Vector3.Transform (N.Vector3.UnitY, rotation);
				return new Vector3 (Degrees (System.MathF.Asin (System.Math.Clamp (-f.Y, -1f, 1f))), Degrees (System.MathF.Atan2 (f.X, f.Z)), Degrees (System.MathF.Atan2 (r.Y, u.Y)));
			}
		}

		static float Degrees (float radians)
		{
			return (System.MathF.Round (radians * 180f / System.MathF.PI, 2) + 360f) % 360f;
		}

		/// <summary>Keeps the world position and rotation, as the engine does by default.</summary>
		public void SetParent (Transform value)
		{
			N.Vector3 world = position;
			N.Quaternion worldRotation = rotation;
			parent = value;
			N.Quaternion back = value == null ? N.Quaternion.Identity : N.Quaternion.Inverse (value.rotation);
			localPosition = N.Vector3.Transform (world - (value == null ? N.Vector3.Zero : (N.Vector3)value.position), back);
			localRotation = back * worldRotation;
		}

		/// <summary>Euler angles in degrees, turned about the object's own axes (z, then x, then y).</summary>
		public void Rotate (Vector3 eulers)
		{
			const float degrees = System.MathF.PI / 180f;
			localRotation *= N.Quaternion.CreateFromYawPitchRoll (eulers.y * degrees, eulers.x * degrees, eulers.z * degrees);
		}

		public void Translate (Vector3 translation)
		{
			localPosition += N.Vector3.Transform (translation, localRotation);
		}

		public void LookAt (Transform target)
		{
			N.Vector3 d = (N.Vector3)target.position - position;
			N.Quaternion world = N.Quaternion.CreateFromYawPitchRoll (System.MathF.Atan2 (d.X, d.Z), System.MathF.Atan2 (-d.Y, new N.Vector2 (d.X, d.Z).Length ()), 0f);
			localRotation = parent == null ? world : N.Quaternion.Inverse (parent.rotation) * world;
		}
	}

	public class RectTransform : Transform
	{
	}

	public enum RigidbodyConstraints
	{
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
	}

	public class Animator : Component
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float> ();

		public void SetFloat (string name, float value)
		{
			floats [name] = value;
		}

		public float GetFloat (string name)
		{
			float value;
			floats.TryGetValue (name, out value);
			return value;
		}
	}

	/// <summary>Plays nothing; it only records that Play was called, and stops with its object.</summary>
	public class AudioSource : Component
	{
		bool played;

		public bool isPlaying { get { return played && gameObject.activeInHierarchy; } }

		public void Play ()
		{
			played = true;
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Material : Object
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right { get { return new Vector3 (1f, 0f, 0f); } }
		public static Vector3 zero { get { return new Vector3 (0f, 0f, 0f); } }
		public float magnitude { get { return ((N.Vector3)this).Length (); } }

		public static Vector3 operator * (Vector3 v, float f)
		{
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}

		public static implicit operator N.Vector3 (Vector3 v)
		{
			return new N.Vector3 (v.x, v.y, v.z);
		}

		public static implicit operator Vector3 (N.Vector3 v)
		{
			return new Vector3 (v.X, v.Y, v.Z);
		}

		public override string ToString ()
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString ()
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public static int FloorToInt (float f)
		{
			return (int)System.Math.Floor (f);
		}

		public static float Clamp01 (float value)
		{
			return System.Math.Clamp (value, 0f, 1f);
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}
}
