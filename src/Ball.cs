using UnityEngine;

/// <summary>
/// The player's ball. It needs no physics: whoever moves it (the host) moves its transform. Each frame it
/// passes the platforms now above it, counting the passes since the last bounce, and it reacts to the
/// platform parts it meets: bounce on "Normal", death on "Fail", win on "Success", and after a long enough
/// combo it smashes through the part instead.
/// </summary>
public class Ball : MSingleton<Ball> {

    //how far above the current platform the ball is put when a level starts or the player revives
    public float restHeight = 1f;
    //platforms fallen through without a bounce that make the next hit smash through (GameUI's ShockEffect starts at 2)
    public int shockCombo = 2;

    int passCount = 0;
    bool isOver = false;
    bool isReset = false;

    public bool IsAcc { get; set; }

    void Awake() {
        base.Awake();
        Messenger.AddListener("Messenger_StartGame", ResetBall);
        Messenger.AddListener("Messenger_Revive", ResetBall);
    }

    void ResetBall() {
        passCount = 0;
        isOver = false;
        isReset = true;
    }

    void Update() {
        //placed on the next frame, once PlatformManager has built or revived the platforms
        if (isReset) {
            isReset = false;
            Vector3 pos = transform.position;
            pos.y = PlatformManager.GetCurrPlatformPos().y + restHeight;
            transform.position = pos;
        }
        if (isOver) {
            return;
        }
        MSingleton<PlatformManager>.Instance.CheckBeforeTrigger(transform.position);
        //endless platforms are kept in a queue that CheckBeforeTrigger does not look at
        if (GameController.CurrGameType == GameType.Endless) {
            for (int i = 0; i < 10 && PlatformManager.GetCurrPlatformPos().y > transform.position.y + 0.5f; i++) {
                PassPlatform();
            }
        }
    }

    //passes per platform: the platform and the trigger platforms above the next one
    int GroupCount() {
        return MSingleton<PlatformManager>.Instance.GetTriggerPlatformCount() + 1;
    }

    public void PassPlatform() {
        //the platform fallen through (or smashed, below) gives up its cylinder as on a bounce, without the piano
        MSingleton<PlatformManager>.Instance.HitPlatform(false);
        int count = passCount;
        passCount++;
        Messenger.Broadcast<int>("Messenger_PassPlatform", count);
        if (count > 0 && count % GroupCount() == 0) {
            Messenger.Broadcast<int>("Messenger_ShowContinueTip", count / GroupCount());
            Messenger.Broadcast<int>("Messenger_ShowMotivateTip", count / GroupCount());
        }
    }

    public void OnTriggerEnter(Collider other) {
        if (isOver) {
            return;
        }
        string partTag = other.tag;
        if (partTag != "Normal" && partTag != "Fail" && partTag != "Success") {
            return;
        }
        if (partTag != "Success" && passCount / GroupCount() >= shockCombo) {
            int count = passCount;
            //the smashed platform is the first pass of the next run, so the count stays in step with the platforms
            passCount = 1;
            MSingleton<PlatformManager>.Instance.HitPlatform(false);
            Messenger.Broadcast<int, bool>("Messenger_PassPlatform_Shock", count, true);
            return;
        }
        if (partTag == "Fail") {
            isOver = true;
            Messenger.Broadcast("Messenger_GameFail");
            //UIManager opened the tip mask if this is the first death; otherwise SetMaskPos does nothing
            MSingleton<TipMask>.Instance.SetMaskPos(other.gameObject);
        } else if (partTag == "Success") {
            isOver = true;
            Messenger.Broadcast("Messenger_GameSuccess");
            MSingleton<PlatformManager>.Instance.DestroySuccessPlatform();
        } else {
            passCount = 0;
            Messenger.Broadcast("Messenger_BallHitCollider");
            //SoundController plays the next note of the level's tune whatever note it is given
            MSingleton<SoundController>.Instance.PlayPianoKey(PianoType.piano_01);
            MSingleton<PlatformManager>.Instance.HitPlatform();
            if (MSingleton<ThemeManager>.Instance.IsShowDropEffect) {
                SpawnDropDecal();
            }
        }
    }

    //a decal where the ball landed, carried by the platform and despawned with it
    void SpawnDropDecal() {
        string[] paths = ConstantVar.ResourcePath_Particle_DropEffectArr;
        Transform platform = PlatformManager.GetCurrPlatform();
        Transform drop = MSingleton<PoolController>.Instance.SpawnItem(paths[Random.Range(0, paths.Length)], "Pool_Particle");
        drop.position = new Vector3(transform.position.x, platform.position.y, transform.position.z);
        drop.SetParent(platform, true);
        MSingleton<PlatformManager>.Instance.SpawnDropEffect(drop);
    }
}
