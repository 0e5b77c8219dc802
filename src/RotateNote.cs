/*
 * Spins its object about the local Z axis at rotateSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateNote : MonoBehaviour
{
	public float rotateSpeed;
	private bool isRotate = true;

	void Update ()
	{
		if ( isRotate ) {
			transform.localEulerAngles += Vector3.forward * Time.deltaTime * rotateSpeed;
		}
	}
}
