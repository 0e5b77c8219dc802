/*
 * When this button is clicked, sets the target object active or inactive according to the state
 * flag, and does nothing without a target.
 */
using UnityEngine;

/// <summary>
/// Simple script that sets the target's active state when the button is clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null) NGUITools.SetActive(target, state);
	}
}
