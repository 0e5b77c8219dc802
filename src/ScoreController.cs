using UnityEngine;

public class ScoreController : MonoBehaviour {
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
