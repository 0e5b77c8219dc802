/*
 * The constructor, Start and Update are all empty, so this component adds no behaviour.
 */
using UnityEngine;

public class BladeRotate : MonoBehaviour {


    public BladeRotate()
    {
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
	}
}
