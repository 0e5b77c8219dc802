/*
 * Fills the level progress bar on the death screen. It copies the in-game bar's fill and icon
 * position when both references are set. Otherwise it uses the given process value, which
 * GetPrecess later reads back as a whole percentage.
 */
using UnityEngine;

public class DeadUILevel : MonoBehaviour
{
	public UILabel currLevel;
	public UILabel nextLevel;
	public UISprite processUISprite;
	public Transform processIcon;

	public UISprite gameUIProcessUISprite;
	public Transform gameUIProcessIcon;

	public void SetProcess (int level, float process)
	{
		currLevel.text = level + "";
		nextLevel.text = (level + 1) + "";
		if ( gameUIProcessUISprite != null && gameUIProcessIcon != null ) {
			processUISprite.fillAmount = gameUIProcessUISprite.fillAmount;
			processIcon.localPosition = gameUIProcessIcon.localPosition;
		} else {
			processUISprite.fillAmount = process;
			// The icon moves from y 159 down to y -206; for example, fill 0.5 puts it at 159 +
			// (-365 × 0.5) = -23.5.
			processIcon.localPosition = Vector3.Lerp (Vector3.up * 159 + Vector3.left * 0.2f, Vector3.up * -206 + Vector3.left * 0.2f, processUISprite.fillAmount);
		}
	}

	public int GetPrecess ()
	{
		// Truncates rather than rounds: fill 0.457 gives 45.
		return (int)(processUISprite.fillAmount * 100);
	}
}
