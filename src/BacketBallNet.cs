/*
 * Plays the net's animations. Rotate messages crossfade to the clockwise or counterclockwise clip.
 * PlayPassAnim crossfades to the pass clip and shows the goal effect at the PivotPos child. The
 * isInit flag makes sure listeners are added only once while enabled and removed only once on
 * disable.
 */
using UnityEngine;

public class BacketBallNet : MonoBehaviour
{
    Animation anima;
    bool isInit = false;

    string passClipName = "xiaQiu";
    string cwClipName = "shunShiZhen";
    string ccwClipName = "niShiZhen";
    string idleClipName = "Take 001";
	// Use this for initialization
    void Awake()
    {
        anima = animation;
        // Layer 10 ranks above the default layer 0, so the pass clip overrides the rotation clips
        // while it plays.
        anima[passClipName].layer = 10;
    }

    void OnEnable()
    {
        if (isInit)
            return;
        isInit = true;
        Messenger.AddListener("Messenger_RotateCW", PlayCWClipName);
        Messenger.AddListener("Messenger_RotateCCW", PlayCCWClipName);
        Messenger.AddListener("Messenger_GetButtonUp", GetButtonUp);
    }

    void OnDisable()
    {
        if (!isInit)
            return;
        isInit = false;
        Messenger.RemoveListener("Messenger_RotateCW", PlayCWClipName);
        Messenger.RemoveListener("Messenger_RotateCCW", PlayCCWClipName);
        Messenger.RemoveListener("Messenger_GetButtonUp", GetButtonUp);
    }

    public void GetButtonUp()
    {
    }
    

    public void PlayPassAnim()
    {
        anima.CrossFade(passClipName, 0.1f);

        MSingleton<ParticleSystemController>.Instance.ShowGoalEffect(this.transform.FindChild("wang_01______________").FindChild("PivotPos"));
    }

    void PlayCWClipName()
    {
        anima.CrossFade(cwClipName, 0.1f);
    }

    void PlayCCWClipName()
    {
        anima.CrossFade(ccwClipName, 0.1f);
    }
}
