// The start: plays the engine's part for the gameplay scene (index 2) over the stand-in in stubs/.
// It builds the scene from empty placeholder objects, wires the scripts' fields as the inspector
// would, runs frames and hands on the commands a player types, one a line (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using KGFUtils;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Runs before Main or the first Program.Do call, so scene index 2 is registered before any
	/// "level" command loads it; any other index loads as an empty scene.
	/// </summary>
	static Program ()
	{
		FrameLoop.Register (2, BuildGameplay);
	}

	public static void Main ()
	{
		Console.Write ("> ");
		// ReadLine gives null at end of input, which ends the loop; the loop's third clause writes
		// the prompt again after each command.
		for (string line; (line = Console.ReadLine ()) != null; Console.Write ("> "))
			Do (line);
	}

	/// <summary>
	/// The new object adds itself to FrameLoop.Objects, so creation order is the order in which
	/// Find, Named and each frame's messages see objects. An object made inactive, or placed under
	/// an inactive parent, gets no Awake until it becomes active in the hierarchy.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true)
	{
		GameObject o = new GameObject (name);
		if (parent != null)
			o.transform.SetParent (parent.transform);
		o.SetActive (active);
		return o;
	}

	static T Add<T> (string name, GameObject parent = null, bool active = true) where T : Component, new()
	{
		return Make (name, parent, active).AddComponent<T> ();
	}

	/// <summary>A trigger the vehicle can drive into, named and tagged alike.</summary>
	static GameObject Trigger (string tag, GameObject parent, bool active)
	{
		// Name and tag are both the tag, so Named, Find and FindGameObjectWithTag all reach the
		// object; the Collider is what Hit hands to OnTriggerEnter.
		GameObject o = Make (tag, parent, active);
		o.tag = tag;
		o.AddComponent<Collider> ();
		return o;
	}

	static GameObject[] Four (string name, GameObject parent, bool active)
	{
		// Names are numbered from 1, as in "Soldier 1" to "Soldier 4".
		return Enumerable.Range (1, 4).Select (n => Make (name + " " + n, parent, active)).ToArray ();
	}

	/// <summary>
	/// Every field is wired before FrameLoop.Load sends Awake, which happens only after this method
	/// returns, so the scripts see a complete scene from their first message.
	/// </summary>
	static void BuildGameplay ()
	{
		Controller c = Add<Controller> ("Controller");
		c.time = Add<Text> ("Timer");
		Make ("Pause Btn");
		c.map = Add<KGFMapSystem> ("Map").gameObject;
		c.map.tag = "map";
		c.storyText = Make ("Briefing");
		c.story = Add<Text> ("Story", c.storyText);
		// Starts inactive under the briefing; it counts as active only once both it and the
		// briefing are active.
		c.playBtn = Make ("Play Btn", c.storyText, false);
		c.typingSound = Add<AudioSource> ("Typing Sound").gameObject;
		c.PausPopUp = Make ("Pause PopUp", null, false);
		c.TimeOver = Make ("Time Over", null, false);
		c.levelCcomplete = Make ("Level Complete", null, false);
		c.crash = Make ("Level Failed", null, false);
		c.weldone = Make ("Well Done", null, false);
		c.steering = Make ("Steering");
		c.ArrowControl = Make ("Arrow Control");
		c.rccCanves = Add<RectTransform> ("RCC Canvas").gameObject;
		c.rccCamera = Add<RCC_Camera> ("RCC Camera").gameObject;
		c.mapIcon = Make ("Map Icon");
		c.loadingPanel = Make ("Loading Panel", null, false);
		c.loadingBar = Add<Image> ("Loading Bar", c.loadingPanel).gameObject;
		c.mats = new Material[] { new Material () };
		// A single fade image, shared by both vehicles, that starts inactive.
		GameObject fade = Add<Image> ("Fade", null, false).gameObject;

		// Level numbers are "Level Selected" values; the objects are named "Level 1".."Level 10".
		c.Levels = Enumerable.Range (1, 10).Select (n => Make ("Level " + n)).ToArray ();
		GameObject[][] points = new GameObject[10][];
		for (int l = 0; l < 10; l++) {
			// Index l is the "Level Selected" number for object "Level l+1". Levels 6 to 9 get
			// four points, level 3 gets two and every other level only "Finish"; for l = 3 that
			// gives firstPoint active and Finish inactive, since only the first point starts
			// active.
			string[] tags = l >= 6 ? new[] { "firstPoint", "secondPoint", "thirdPoint", "Finish" } : l == 3 ? new[] { "firstPoint", "Finish" } : new[] { "Finish" };
			// ToArray runs the lambda now. Left lazy, it would read the shared loop variable after
			// the loop ends, when l is 10 and c.Levels[10] is out of range.
			points [l] = tags.Select ((tag, n) => Trigger (tag, c.Levels [l], n == 0)).ToArray ();
		}
		GameObject[] failed = new GameObject[4];
		// Only levels 4 to 7 get a "final" trigger. failed[l - 4] is that level's panel, named
		// with l + 1, so level 5 gives failed[1], "Wrong Destination 6".
		for (int l = 4; l < 8; l++) {
			Trigger ("final", c.Levels [l], true);
			failed [l - 4] = Make ("Wrong Destination " + (l + 1), null, false);
		}
		// Soldiers and drop boxes start inactive and pickup boxes active. All are children of
		// their level object, so they count as active only while that level is.
		GameObject[] soldiers = Four ("Soldier", c.Levels [6], false);
		Make ("Tent", c.Levels [7]);
		for (int n = 1; n <= 3; n++)
			Make ("Droped Tent " + n, c.Levels [7]);
		GameObject[] pickups = Four ("Pickup Box", c.Levels [8], true);
		GameObject[] drops = Four ("Drop Box", c.Levels [9], false);

		// Both vehicles are built inactive and share the same panels, cameras, fade and point
		// arrays, so whichever one is activated finds the same scene.
		GameObject Vehicle (string name)
		{
			GameObject v = Make (name, null, false);
			v.AddComponent<Rigidbody> ();
			GamePlayManager g = v.AddComponent<GamePlayManager> ();
			CameraRotate ending = Add<CameraRotate> (name + " Camera", v, false);
			// Set after parenting, so the offset is relative to the vehicle: 5 up and 10 behind
			// along the vehicle's own axes.
			ending.transform.localPosition = new Vector3 (0f, 5f, -10f);
			ending.craft = v;
			g.AnimationCamera = ending.gameObject;
			g.FadeImg = fade;
			g.LevelCompletePanel = c.levelCcomplete;
			g.levelFailedPanel = c.crash;
			g.weldone = c.weldone;
			g.RccCamera = c.rccCamera;
			g.mapIcon = c.mapIcon;
			g.rccCanvas = c.rccCanves;
			for (int l = 0; l < 10; l++)
				typeof (GamePlayManager).GetField ("pointsL" + (l + 1)).SetValue (g, points [l]);
			g.soliderAnimations = soldiers;
			g.pickupBoxes = pickups;
			g.dropBoxes = drops;
			v.AddComponent<checkReachPoint> ().failed = failed;
			return v;
		}
		c.truck = Vehicle ("Truck");
		c.truckWithCamper = Vehicle ("Camper Truck");

		// The traffic car is a trigger tagged "enemy", so "hit enemy" reaches it by tag; renaming
		// it keeps that tag.
		GameObject car = Trigger ("enemy", null, true);
		car.name = "Traffic Car";
		TSAntiRollBar bar = car.AddComponent<TSAntiRollBar> ();
		bar.wheel1 = Add<TSSimpleCar_Wheel> ("Wheel 1", car);
		bar.wheel2 = Add<TSSimpleCar_Wheel> ("Wheel 2", car);
		GameObject walker = Make ("Pedestrian");
		walker.AddComponent<Rigidbody> ();
		walker.AddComponent<Animator> ();
		walker.AddComponent<TSTrafficAI> ();
		walker.AddComponent<PedestrianController> ();

		Add<BookReadingScript> ("Book");
		Add<AudioSource> ("SoundAutotype");
		Add<tk2dTextMesh> ("story_text");
	}

	/// <summary>The object of that name, an active one first, as the inspector picks it out.</summary>
	public static GameObject Named (string name)
	{
		// OrderBy is stable, so active objects come first in creation order, followed by inactive
		// ones; the result is null when no object has the name. Unlike Find, this also returns
		// inactive objects.
		return FrameLoop.Objects.Where (o => o.name == name).OrderBy (o => !o.activeInHierarchy).FirstOrDefault ();
	}

	public static void Do (string line)
	{
		// RemoveEmptyEntries folds runs of spaces, and rest rejoins the remaining words with
		// single spaces, so "show  Level   3" names "Level 3".
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		string rest = string.Join (" ", words.Skip (1));
		try {
			switch (words [0]) {
			case "level":
				// The scene loads at once rather than over frames; a missing or non-numeric level
				// raises FormatException, which is reported below.
				PlayerPrefs.SetInt ("Level Selected", int.Parse (rest));
				Application.LoadLevel (2);
				break;
			case "wait":
				// Seconds become frames of 1/60 s, rounded: "wait 0.9" runs 54 frames and "wait
				// 0.05" runs 3. A zero or negative time runs none.
				for (int f = (int)Math.Round (float.Parse (rest, CultureInfo.InvariantCulture) * 60f); f > 0; f--)
					FrameLoop.Frame ();
				break;
			case "key":
				// An unknown key name raises ArgumentException; Press runs one frame with the key
				// held.
				FrameLoop.Press (Enum.Parse<KeyCode> (rest));
				break;
			case "click":
				Click (rest);
				break;
			case "hit":
				Hit (rest);
				break;
			case "set":
				Set (words);
				break;
			case "show":
				if (rest == "")
					ShowScene ();
				else
					Show (rest);
				break;
			default:
				Console.WriteLine ("no command " + words [0]);
				break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException) {
			Console.WriteLine (line + ": " + e.Message);
		}
	}

	static void Click (string methodName)
	{
		GameObject o = GameObject.Find ("Controller");
		// DeclaredOnly limits buttons to public methods that Controller itself declares, so
		// inherited ones such as Invoke can't be clicked. Find sees only an active Controller.
		MethodInfo method = typeof (Controller).GetMethod (methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		if (o == null || method == null)
			Console.WriteLine ("no button " + methodName + " in this scene");
		else
			method.Invoke (o.GetComponent<Controller> (), null);
	}

	static void Hit (string tag)
	{
		// Find skips inactive objects, so this picks whichever vehicle the level has switched on,
		// or the Truck if both are.
		GameObject vehicle = GameObject.Find ("Truck") ?? GameObject.Find ("Camper Truck");
		GameObject target = GameObject.FindGameObjectWithTag (tag);
		if (vehicle == null || target == null)
			Console.WriteLine ("no active vehicle or no active object tagged " + tag);
		else
			vehicle.SendMessage ("OnTriggerEnter", target.GetComponent<Collider> ());
	}

	/// <summary>set O C F V: the last three words are the component, field and value; the rest names the object.</summary>
	static void Set (string[] words)
	{
		// "set Wheel 1 TSSimpleCar_Wheel compression 0.3" has six words: the middle two, "Wheel
		// 1", name the object, followed by the component, the field and the value. Fewer than five
		// words give no object.
		GameObject o = words.Length < 5 ? null : Named (string.Join (" ", words.Skip (1).Take (words.Length - 4)));
		// Matched on the short type name; the first such component wins.
		Component component = o == null ? null : o.components.FirstOrDefault (x => x.GetType ().Name == words [words.Length - 3]);
		FieldInfo field = component == null ? null : component.GetType ().GetField (words [words.Length - 2]);
		if (field == null)
			Console.WriteLine ("no such object, component or public field");
		else
			field.SetValue (component, Convert.ChangeType (words [words.Length - 1], field.FieldType, CultureInfo.InvariantCulture));
	}

	static void ShowScene ()
	{
		Console.WriteLine ("scene " + FrameLoop.SceneIndex + ", timeScale " + Time.timeScale + ", audio paused " + AudioListener.pause
			+ ", stopTimer " + GameManager.Instance.stopTimer + ", Level Selected " + PlayerPrefs.GetInt ("Level Selected")
			+ ", Highest Level " + PlayerPrefs.GetInt ("Highest Level"));
		// Objects are listed in creation order.
		Console.WriteLine ("active: " + string.Join (", ", FrameLoop.Objects.Where (o => o.activeInHierarchy).Select (o => o.name)));
	}

	static void Show (string name)
	{
		GameObject o = Named (name);
		if (o == null) {
			Console.WriteLine ("no object " + name);
			return;
		}
		Transform parent = o.transform.parent;
		Console.WriteLine (o.name + ": " + (o.activeInHierarchy ? "active" : "inactive") + ", parent " + (parent == null ? "none" : parent.gameObject.name)
			+ ", position " + o.transform.position + ", rotation " + o.transform.eulerAngles);
		// The transform is skipped here because its position, rotation and parent are printed
		// above.
		foreach (Component component in o.components.Where (x => x.GetType () != typeof (Transform))) {
			Type type = component.GetType ();
			var values = type.GetFields ().Where (Own).Select (f => f.Name + " " + Describe (f.GetValue (component)))
				.Concat (type.GetProperties ().Where (Own).Select (p => p.Name + " " + Describe (p.GetValue (component))));
			Animator animator = component as Animator;
			if (animator != null)
				values = new[] { "Speed " + animator.GetFloat ("Speed"), "Direction " + animator.GetFloat ("Direction") };
			Console.WriteLine ("  " + type.Name + ": " + string.Join ("; ", values));
		}
	}

	/// <summary>Members of the component's own type, not those every object or component has.</summary>
	static bool Own (MemberInfo member)
	{
		// Drops name, gameObject and transform, which come from Object and Component.
		return member.DeclaringType != typeof (Component) && member.DeclaringType != typeof (UnityEngine.Object);
	}

	static string Describe (object value)
	{
		if (value is GameObject)
			return ((GameObject)value).name;
		// Arrays are printed element by element, with nested arrays and objects described the same
		// way; null prints as empty text.
		if (value is Array)
			return "[" + string.Join (", ", ((Array)value).Cast<object> ().Select (Describe)) + "]";
		return Convert.ToString (value, CultureInfo.InvariantCulture);
	}
}
