/*
 * Types a mission line into a text mesh one letter at a time, with a typing sound, one second
 * after the object starts. Start fixes levelNum at 0 and Counter at 1, so the first entry of
 * lineTxt is the one typed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BookReadingScript : MonoBehaviour
{
	int levelNum;
	int Counter;
	int Count;
	private string[] lineTxt={"Ride Horse to Passenger Waiting Area.",
		"Pick Passenger on Horse & Drop him to Super Market.",
		"Ride Horse to Pick Passenger from Hospital & Drop him to Residential Area.",
		"Pick Passenger on Horse Cart & Drop her to Commercial Area.",
		"Drive Cart to Take Two Passengers & Drop them to Police Station.",
		"Pick 2 Passengers from Police Station & Drop One Rider to Market and 2nd to Hotel.",
		"Ride Cart to Pick Passengers from a spot & Drop them to super store and residential area.",
		"Pick Passengers from Office and Drop them to Residential Community & Super Market.",
		"Take Passengers from Residential Community to Drop them to Hospital, then Pick other Riders from Mart & Drop them to Hotel.",
		"Pick 3 Passengers from Different Stops & Drop them to Hotel, Police station and Residential Area respectively.",
	};
	void Start ()
	{
		levelNum = 0;
		Count = 0;
		Counter = 1;
		StartCoroutine (AutoType ());
	}
	IEnumerator AutoType ()
	{
		yield return new WaitForSeconds (1f);
		GameObject.Find ("SoundAutotype").GetComponent <AudioSource> ().Play ();
		if (Counter == 1) {
			foreach (char letter in lineTxt[levelNum].ToCharArray ()) {
				// Find runs again for every letter and returns only active objects, so story_text
				// must stay active and keep its name while typing; each letter follows 0.05 s
				// after the last.
				GameObject.Find ("story_text").GetComponent <tk2dTextMesh> ().text += letter;
				yield return new WaitForSeconds (0.05f);
			}
		}
	}
	void check_count ()
	{
		
	}
}
