/*
 * Marks a red key raised above its platform: PlatformEntity leaves such keys out of the red keys it
 * recolours.
 */
using UnityEngine;

public class HighPianoKeyFail : MonoBehaviour
{
}
