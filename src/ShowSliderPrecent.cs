/*
 * Declares a component whose only member is an empty public constructor.
 */
using UnityEngine;

public class ShowSliderPrecent : MonoBehaviour
{
	public ShowSliderPrecent ()
	{
	}
}
