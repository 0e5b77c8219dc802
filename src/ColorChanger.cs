/*
 * Holds mesh and colour fields, but Start and Update do nothing.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {
	
	Mesh mesh;
	Color[] meshColors;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
