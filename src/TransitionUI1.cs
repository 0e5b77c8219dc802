/*
 * The restart transition: a white fade with a full-screen ad, which ends in Messenger_StartGame.
 */
using UnityEngine;

public class TransitionUI1 : MonoBehaviour
{
    public void Init()
    {
        MSingleton<AdMaskTransit>.Instance.StartCor_Without(true);
    }
}
