// Stand-ins for the bought assets that the scripts in src/ call: the minimap (KGFMapSystem), the
// vehicle camera (RCC_Camera), the text mesh (tk2dTextMesh), the traffic system (TSTrafficAI,
// TSSimpleCar_Wheel) and the pedestrian's Locomotion. Only the members the scripts call; nothing is
// drawn, driven or animated beyond the values kept here.
using UnityEngine;

namespace KGFUtils
{
	public class KGFMapSystem : MonoBehaviour
	{
		public GameObject target { get; private set; }

		public void SetTarget (GameObject value)
		{
			target = value;
		}
	}
}

// Named by Controller's using lines; nothing in them is called.
namespace VacuumShaders.TerrainToMesh
{
}

namespace DarkArtsStudios.ScreenshotCreator
{
}

public class RCC_Camera : MonoBehaviour
{
	public GameObject playerCar { get; private set; }

	public void SetPlayerCar (GameObject value)
	{
		playerCar = value;
	}
}

public class tk2dTextMesh : Component
{
	public string text = "";
}

public class TSSimpleCar_Wheel : Component
{
	public float compression;
	public float AntiRollBarForce;
}

/// <summary>Drives nothing: each frame it asks for the car's speed and hands on its own steering,
/// brake and throttle, which stand where the inspector sets them.</summary>
public class TSTrafficAI : MonoBehaviour
{
	public delegate void UpdateCarSpeedDelegate (out float carSpeed);
	public delegate void OnUpdateAIDelegate (float steering, float brake, float throttle, bool isUpSideDown);

	public UpdateCarSpeedDelegate UpdateCarSpeed;
	public OnUpdateAIDelegate OnUpdateAI;
	public float steering;
	public float brake;
	public float throttle;
	float currentSpeed;

	void Update ()
	{
		if (UpdateCarSpeed != null)
			UpdateCarSpeed (out currentSpeed);
		if (OnUpdateAI != null)
			OnUpdateAI (steering, brake, throttle, false);
	}
}

public class Locomotion
{
	readonly Animator animator;

	public Locomotion (Animator animator)
	{
		this.animator = animator;
	}

	public void Do (float speed, float direction)
	{
		animator.SetFloat ("Speed", speed);
		animator.SetFloat ("Direction", direction);
	}
}
