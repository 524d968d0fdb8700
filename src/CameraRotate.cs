/*
 * Each frame steps sideways and turns to face craft, circling it.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {
	public GameObject craft;
	void Start () {
	}
	void Update () {
		transform.Translate (Vector3.right * 0.01f);
		transform.LookAt(craft.transform);
	}
}
