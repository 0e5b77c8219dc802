/*
 * Asks Unity to render at 60 frames per second on start.
 */
using UnityEngine;

public class Set60Fps : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Application.targetFrameRate = 60;
	}
}
