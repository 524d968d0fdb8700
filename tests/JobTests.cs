/*
 * Drives the example's gameplay scene through Program.Do, with the same commands a player types,
 * then checks objects, fields, PlayerPrefs and the ad lines printed. Each test begins with a
 * "level" command, which rebuilds scene 2 and sets scene time back to zero. PlayerPrefs,
 * Time.timeScale and AudioListener.pause are static and survive that rebuild, so a test that reads
 * Highest Level sets it first. Time moves only through "wait" and "key", in frames of 1/60 s
 * scaled by Time.timeScale.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using KGFUtils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using N = System.Numerics;

// The engine's state is static (GameManager.Instance, PlayerPrefs, Time), so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Drives the example's gameplay scene with the commands a player types.</summary>
static class Play
{
	/// <summary>Runs the commands and returns what they printed (the ads asked for among it).</summary>
	public static string Run (params string[] lines)
	{
		// Console.Out is swapped so that ad lines, "no command" messages and reported errors land
		// in the returned text; finally puts the console back even when a command throws.
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			foreach (string line in lines)
				Program.Do (line);
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	public static T Get<T> (string name) where T : Component
	{
		// Named gives null for an unknown name, so a misspelt name fails with
		// NullReferenceException rather than a failed assertion.
		return Program.Named (name).GetComponent<T> ();
	}

	public static bool Active (string name)
	{
		return Program.Named (name).activeInHierarchy;
	}

	public static float Count { get { return Get<Controller> ("Controller").count; } }

	public static int Asked (string output, string ad)
	{
		// The trailing space stops a prefix from matching: "ShowAdmob" would not count lines for
		// "ShowAdmobInterstitial".
		return Regex.Matches (output, "ad asked for: " + ad + " ").Count;
	}
}

public class JobTests
{
	[Theory]
	[InlineData (0, "Truck", 60f, -100f, -240f, 0f)]
	[InlineData (1, "Truck", 60f, -100f, -240f, 0f)]
	[InlineData (2, "Truck", 120f, 100f, -190f, 180f)]
	[InlineData (3, "Camper Truck", 100f, 100f, -190f, 180f)]
	[InlineData (4, "Camper Truck", 80f, 0f, 0f, 0f)]
	[InlineData (5, "Truck", 80f, 160f, -275f, 180f)]
	[InlineData (6, "Camper Truck", 170f, 160f, -275f, 180f)]
	[InlineData (7, "Camper Truck", 180f, 135f, -145f, 0f)]
	[InlineData (8, "Camper Truck", 160f, 135f, -145f, 0f)]
	[InlineData (9, "Camper Truck", 160f, 135f, -145f, 0f)]
	public void LevelSetUpPicksVehiclePlaceLevelAndCountdown (int level, string vehicle, float count, float x, float z, float turn)
	{
		Play.Run ("level " + level);
		Transform placed = Program.Named (vehicle).transform;
		Assert.True (Play.Active (vehicle));
		Assert.NotEqual (vehicle == "Truck", Play.Active ("Camper Truck"));
		// Level objects are numbered from 1, so selecting n must leave exactly "Level n+1" active.
		Assert.Equal (new[] { level + 1 }, Enumerable.Range (1, 10).Where (n => Play.Active ("Level " + n)));
		Assert.Equal (count, Play.Count);
		// The height is -4 on every level except 4, where the vehicle sits at 0.
		Assert.Equal (new N.Vector3 (x, level == 4 ? 0f : -4f, z), (N.Vector3)placed.position);
		// Compared to two decimals; eulerAngles gives 0 to 360, so a half turn reads 180.
		Assert.Equal (turn, placed.eulerAngles.y, 2);
		// Only the camper truck is handed to the map and the vehicle camera; with the plain truck
		// both targets are expected to stay null.
		GameObject followed = vehicle == "Truck" ? null : placed.gameObject;
		Assert.Same (followed, Play.Get<KGFMapSystem> ("Map").target);
		Assert.Same (followed, Play.Get<RCC_Camera> ("RCC Camera").playerCar);
	}

	[Fact]
	public void BriefingIsTypedAfterOneSecondThenShowsPlayButton ()
	{
		// 0.9 s is 54 frames, short of the one-second delay; the next 0.3 s passes it, and the
		// first word gets typed.
		Play.Run ("level 5", "wait 0.9");
		Assert.Equal ("", Play.Get<Text> ("Story").text);
		Assert.False (Play.Get<AudioSource> ("Typing Sound").isPlaying);
		Play.Run ("wait 0.3");
		Assert.True (Play.Get<AudioSource> ("Typing Sound").isPlaying);
		Assert.Equal ("Take", Play.Get<Text> ("Story").text);
		Assert.False (Play.Active ("Play Btn"));
		// Four more seconds finish the line; after that the typing sound's object is inactive and
		// the play button shows.
		Play.Run ("wait 4");
		Assert.Equal ("Take Military Truck from Training center & Steer it to Camping site.", Play.Get<Text> ("Story").text);
		Assert.False (Play.Active ("Typing Sound"));
		Assert.True (Play.Active ("Play Btn"));
	}

	[Fact]
	public void HideStoryHidesBriefingAndStartsClock ()
	{
		// Level 0 starts its clock at 60, so 1.5 s (90 frames) after HideStory it reads 00:58.
		Play.Run ("level 0", "wait 4", "click HideStory", "wait 1.5");
		Assert.False (Play.Active ("Briefing"));
		Assert.Equal ("00:58", Play.Get<Text> ("Timer").text);
	}

	[Fact]
	public void TimeOverShowsPanelFreezesTrucksAndFiresOnce ()
	{
		// After 58.5 s the timer reads 00:01 and the panel is still hidden; one more second
		// crosses zero.
		string output = Play.Run ("level 0", "wait 4", "click HideStory", "wait 58.5");
		Assert.Equal ("00:01", Play.Get<Text> ("Timer").text);
		Assert.False (Play.Active ("Time Over"));
		output += Play.Run ("wait 1");
		// Count is read once time is over, so the two later seconds show whether the clock has
		// stopped.
		float count = Play.Count;
		output += Play.Run ("wait 2");
		Assert.True (Play.Active ("Time Over"));
		Assert.Equal ("00:00", Play.Get<Text> ("Timer").text);
		Assert.True (AudioListener.pause);
		Assert.True (GameManager.Instance.stopTimer);
		Assert.True (Program.Named ("Truck").GetComponent<Rigidbody> ().isKinematic);
		Assert.True (Program.Named ("Camper Truck").GetComponent<Rigidbody> ().isKinematic);
		Assert.Equal (count, Play.Count);
		// A single ShowUnityAd across the three seconds after zero means the time-over step runs
		// once, not every frame.
		Assert.Equal (1, Play.Asked (output, "ShowUnityAd"));
	}

	[Fact]
	public void IncreaseTimeAddsFifteenSecondsAndRestartsClock ()
	{
		Play.Run ("level 1", "wait 4", "click HideStory", "wait 60", "click increaseTime");
		float count = Play.Count;
		// The 15 s are added to whatever remained after 60 s, so a range is checked rather than an
		// exact value.
		Assert.InRange (count, 15f, 16f);
		Assert.False (AudioListener.pause);
		Assert.False (Play.Get<Rigidbody> ("Truck").isKinematic);
		Play.Run ("wait 1");
		// One second lowers the count by one, compared to two decimals because 60 float steps of
		// 1/60 don't add up exactly.
		Assert.Equal (count - 1f, Play.Count, 2);
	}

	[Fact]
	public void EscapeAndPauseStopTheGameAndResumeGoesOn ()
	{
		// "key" runs a single frame with Escape down, and the key is cleared afterwards.
		Play.Run ("level 2", "wait 4", "click HideStory", "key Escape");
		Assert.True (Play.Active ("Pause PopUp"));
		Assert.Equal (0f, Time.timeScale);
		Play.Run ("click Resume");
		Assert.False (Play.Active ("Pause PopUp"));
		Assert.Equal (1f, Time.timeScale);
		Play.Run ("click Pause");
		Assert.True (Play.Active ("Pause PopUp"));
		Assert.True (AudioListener.pause);
		Assert.Equal (0f, Time.timeScale);
	}

	[Fact]
	public void RePlayAndNextLevelShowLoadingThenReloadTheScene ()
	{
		// 0.05 s is three frames. FrameLoop adds 0.25 to load progress each frame and rebuilds the
		// scene when progress reaches 1, so the bar reads 0.5 here. Three more frames bring the
		// rebuild, whose new objects start with an empty story and an inactive loading panel.
		Play.Run ("level 2", "wait 2", "click RePlay", "wait 0.05");
		Assert.True (Play.Active ("Loading Panel"));
		Assert.Equal (0.5f, Play.Get<Image> ("Loading Bar").fillAmount);
		Play.Run ("wait 0.05");
		Assert.False (Play.Active ("Loading Panel"));
		Assert.Equal ("", Play.Get<Text> ("Story").text);
		Assert.True (Play.Active ("Level 3"));
		Play.Run ("click NextLevel", "wait 0.1");
		// NextLevel raises Level Selected from 2 to 3, whose object is "Level 4" and whose vehicle
		// is the camper truck.
		Assert.Equal (3, PlayerPrefs.GetInt ("Level Selected"));
		Assert.True (Play.Active ("Level 4"));
		Assert.True (Play.Active ("Camper Truck"));
		// From the last level, 9, NextLevel wraps back to 0.
		Play.Run ("level 9", "wait 1", "click NextLevel", "wait 0.1");
		Assert.Equal (0, PlayerPrefs.GetInt ("Level Selected"));
		Assert.True (Play.Active ("Level 1"));
	}

	[Fact]
	public void MenuAsksForInterstitialAndLoadsSceneZero ()
	{
		string output = Play.Run ("level 4", "wait 1", "click Menu");
		Assert.Equal (1, Play.Asked (output, "ShowAdmobInterstitial"));
		Assert.Equal (0, FrameLoop.SceneIndex);
		// Scene 0 is not registered, so loading it leaves no objects at all.
		Assert.Empty (FrameLoop.Objects);
	}

	[Fact]
	public void CheckpointHidesPointShowsNextFadesAndDrivesOn ()
	{
		// Level 3 has two points, firstPoint active and Finish inactive, as BuildGameplay makes
		// them.
		Play.Run ("level 3", "wait 5", "click HideStory", "hit firstPoint");
		Rigidbody body = Play.Get<Rigidbody> ("Camper Truck");
		Assert.False (Play.Active ("firstPoint"));
		Assert.True (Play.Active ("Finish"));
		// The map icon is expected to move under the next point, Finish.
		Assert.Equal ("Finish", Program.Named ("Map Icon").transform.parent.gameObject.name);
		Assert.True (body.isKinematic);
		Assert.False (Play.Active ("Timer"));
		Play.Run ("wait 0.5");
		// Half a second into the fade the image is partly opaque; three seconds later it is clear
		// and hidden, and control is handed back.
		Assert.InRange (Play.Get<Image> ("Fade").color.a, 0.5f, 0.9f);
		Play.Run ("wait 3");
		Assert.False (Play.Active ("Fade"));
		Assert.Equal (0f, Play.Get<Image> ("Fade").color.a);
		Assert.True (Play.Active ("Timer"));
		Assert.True (Play.Active ("Map"));
		Assert.False (body.isKinematic);
	}

	[Fact]
	public void FinishStopsTruckShowsEndingCameraThenPanelAndRaisesHighestLevel ()
	{
		// Finishing level 0 should raise this stored value from 0 to 1.
		PlayerPrefs.SetInt ("Highest Level", 0);
		string output = Play.Run ("level 0", "wait 4", "click HideStory", "hit Finish", "wait 4.9");
		Assert.True (Play.Get<Rigidbody> ("Truck").isKinematic);
		Assert.True (Play.Active ("Truck Camera"));
		Assert.False (Play.Active ("RCC Camera"));
		Assert.False (Play.Active ("Level Complete"));
		Assert.Equal (1, PlayerPrefs.GetInt ("Highest Level"));
		// 4.9 s after Finish the panel is still hidden; 0.2 s more shows it, along with one
		// Chartboost ad.
		output += Play.Run ("wait 0.2");
		Assert.True (Play.Active ("Level Complete"));
		Assert.Equal (1, Play.Asked (output, "ShowChartboost"));
	}

	[Fact]
	public void EnemyFailsTheLevelOnceAndStopsClock ()
	{
		string output = Play.Run ("level 1", "wait 4", "click HideStory", "hit enemy");
		Assert.True (Play.Active ("Level Failed"));
		Assert.True (GameManager.Instance.stopTimer);
		Assert.True (Play.Get<Rigidbody> ("Truck").isKinematic);
		Assert.False (Play.Active ("Timer"));
		// A second hit neither fails the level again nor asks for another ad.
		output += Play.Run ("hit enemy");
		Assert.Equal (1, Play.Asked (output, "ShowUnityAd"));
	}

	/// <summary>Four stops a level; the step counter ends the level only at the fourth.</summary>
	[Theory]
	[InlineData (6, "Soldier 1", true, "Level Complete")]
	[InlineData (7, "Tent", false, "Level Complete")]
	[InlineData (8, "Pickup Box 1", false, "Level Complete")]
	[InlineData (9, "Drop Box 1", true, "Well Done")]
	public void DeliveriesEndTheLevelAtTheFourthStop (int level, string firstStep, bool shown, string panel)
	{
		// The first stop flips firstStep: soldiers and drop boxes, built inactive, appear; the
		// tent and pickup box, built active, disappear.
		Play.Run ("level " + level, "wait 5", "click HideStory", "hit firstPoint", "wait 2");
		Assert.Equal (shown, Play.Active (firstStep));
		// The waits let each stop's sequence finish before the next hit; after the third stop the
		// level is still open and the truck can move.
		Play.Run ("wait 12", "hit secondPoint", "wait 14", "hit thirdPoint", "wait 14");
		Assert.False (Play.Active (panel));
		Assert.False (Play.Get<Rigidbody> ("Camper Truck").isKinematic);
		// Only the fourth stop, Finish, brings the level's panel, which for level 9 is Well Done.
		Play.Run ("hit Finish", "wait 17");
		Assert.True (Play.Active (panel));
	}

	[Fact]
	public void WrongDestinationShowsThatLevelsPanelAndFreezesLater ()
	{
		// Level 5 has a "final" trigger, and its panel is "Wrong Destination 6", the level number
		// plus one.
		Play.Run ("level 5", "wait 4", "click HideStory", "hit final", "wait 1.4");
		Assert.True (Play.Active ("Wrong Destination 6"));
		Assert.False (Play.Active ("final"));
		Assert.False (Play.Get<Rigidbody> ("Truck").isKinematic);
		// The truck freezes only a little after the panel appears, between 1.4 and 1.6 s after the
		// hit.
		Play.Run ("wait 0.2");
		Assert.True (Play.Get<Rigidbody> ("Truck").isKinematic);
	}

	[Fact]
	public void EndingCameraSlidesSidewaysAndKeepsLookingAtCraft ()
	{
		// HideStory is skipped here; the finish still triggers on level 2.
		Play.Run ("level 2", "wait 1", "hit Finish", "wait 0.1");
		Transform camera = Program.Named ("Truck Camera").transform;
		N.Vector3 before = camera.position;
		Play.Run ("wait 1");
		// Over one second the camera is expected to move about 0.6 units, checked as a range
		// because positions are floats.
		Assert.InRange (N.Vector3.Distance (before, camera.position), 0.55f, 0.65f);
		N.Vector3 toCraft = N.Vector3.Normalize ((N.Vector3)Program.Named ("Truck").transform.position - camera.position);
		// A dot product above 0.9999 between unit vectors means the camera's forward points at the
		// truck to within about one degree.
		Assert.True (N.Vector3.Dot (toCraft, camera.forward) > 0.9999f);
	}

	[Fact]
	public void BookBriefingPlaysSoundAndTypesFirstLine ()
	{
		// Level 0's book text is empty before one second and holds its first line after four.
		Play.Run ("level 0", "wait 0.9");
		Assert.Equal ("", Play.Get<tk2dTextMesh> ("story_text").text);
		Assert.False (Play.Get<AudioSource> ("SoundAutotype").isPlaying);
		Play.Run ("wait 3");
		Assert.True (Play.Get<AudioSource> ("SoundAutotype").isPlaying);
		Assert.Equal ("Ride Horse to Passenger Waiting Area.", Play.Get<tk2dTextMesh> ("story_text").text);
	}

	[Fact]
	public void PedestrianLocomotionFollowsTrafficAI ()
	{
		// Each field is set through "set" on TSTrafficAI, whose Update hands steering, brake and
		// throttle on every frame; the Animator's floats then show what the pedestrian made of
		// them.
		Play.Run ("level 0", "set Pedestrian TSTrafficAI throttle 0.8", "set Pedestrian TSTrafficAI brake 0.3",
			"set Pedestrian TSTrafficAI steering -0.5", "wait 0.05");
		Animator animator = Play.Get<Animator> ("Pedestrian");
		Assert.Equal (0.5f, animator.GetFloat ("Speed"), 4);
		Assert.Equal (-22.5f, animator.GetFloat ("Direction"), 4);
		Assert.Equal (RigidbodyConstraints.FreezeRotation, Play.Get<Rigidbody> ("Pedestrian").constraints);
		Play.Get<Rigidbody> ("Pedestrian").velocity = new Vector3 (-3f, 0f, -4f);
		float speed;
		// The delegate is called directly; a velocity of (-3, 0, -4) has length 5.
		Play.Get<TSTrafficAI> ("Pedestrian").UpdateCarSpeed (out speed);
		Assert.Equal (5f, speed, 4);
	}

	[Fact]
	public void AntiRollBarPushesWheelsApartByCompressionDifference ()
	{
		// Compressions of 0.3 and 0.2 differ by 0.1, and the two wheels get equal forces of
		// opposite sign.
		Play.Run ("level 0", "set Wheel 1 TSSimpleCar_Wheel compression 0.3", "set Wheel 2 TSSimpleCar_Wheel compression 0.2", "wait 0.02");
		Assert.Equal (600f, Play.Get<TSSimpleCar_Wheel> ("Wheel 1").AntiRollBarForce, 1);
		Assert.Equal (-600f, Play.Get<TSSimpleCar_Wheel> ("Wheel 2").AntiRollBarForce, 1);
	}
}

public class RuleTests
{
	[Fact]
	public void EscapeDoesNothingWhileBriefingShows ()
	{
		// Escape pressed half a second in, while the briefing still shows, leaves the game
		// running.
		Play.Run ("level 2", "wait 0.5", "key Escape");
		Assert.False (Play.Active ("Pause PopUp"));
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void ClockStandsStillBeforeBriefingIsHiddenAndWhilePaused ()
	{
		Play.Run ("level 2", "wait 5");
		// Level 2's countdown stays at 120 through the five-second briefing, and again for two
		// seconds after Pause.
		Assert.Equal (120f, Play.Count);
		Play.Run ("click HideStory", "click Pause", "wait 2");
		Assert.Equal (120f, Play.Count);
	}

	[Fact]
	public void HighestLevelStaysWhenAnOlderLevelIsCompleted ()
	{
		// With a higher stored value, completing level 2 leaves that value unchanged.
		PlayerPrefs.SetInt ("Highest Level", 5);
		Play.Run ("level 2", "wait 1", "hit Finish");
		Assert.Equal (5, PlayerPrefs.GetInt ("Highest Level"));
	}

	[Fact]
	public void FinalOutsideLevelsFourToSevenShowsNoPanelButStillFreezes ()
	{
		Play.Run ("level 2", "wait 1");
		// Made after the scene loaded, this extra trigger joins FrameLoop.Objects; being active
		// and without a parent, it is what "hit final" finds by tag on level 2.
		GameObject final = new GameObject ("final");
		final.tag = "final";
		final.AddComponent<Collider> ();
		Play.Run ("hit final", "wait 2");
		// None of the four panels, numbered 5 to 8, becomes active.
		Assert.DoesNotContain (Enumerable.Range (5, 4), n => Play.Active ("Wrong Destination " + n));
		Assert.True (Play.Get<Rigidbody> ("Truck").isKinematic);
	}
}
