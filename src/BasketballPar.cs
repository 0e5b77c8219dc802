/*
 * On Start, it moves itself to its grandparent, leaving its immediate parent.
 */
using UnityEngine;

public class BasketballPar : MonoBehaviour {

    public BasketballPar()
    { 
        
    }

	// Use this for initialization
	void Start () {
        transform.SetParent(transform.parent.parent);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
