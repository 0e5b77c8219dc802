using UnityEngine;
using System;

/// <summary>
/// Game state shared by the screens (mode, pause, revives, first death, first launch, login days),
/// the first level on start, the next level after a win, and pointer drags turned into turns of the tower.
/// </summary>
public class GameController : MonoBehaviour {

    public static bool isPauseUI = false;
    public static int continueTimesAGame = 0;
    static bool isHasSurvive = false;

    public static GameType CurrGameType { get; private set; }
    public static bool IsFirstEnterGame { get; private set; }
    //1 = good phone (platforms are mesh cut when they break), 2 = middle, 3 = bad: FlurryManager.Event_PhoneQuality order
    public static int GetPhoneLevel { get; private set; }

    //degrees the tower turns per pixel of horizontal drag
    public float rotateSensitivity = 0.5f;
    bool isPress = false;
    bool isTurning = false;
    Vector3 lastPointerPos;

    void Awake() {
        Messenger.AddListener<GameType>("Messenger_ChangeGameType", ChangeGameType);
        Messenger.AddListener("Messenger_StartGame", StartGame);
        Messenger.AddListener("Messenger_Revive", Revive);
        Messenger.AddListener("Messenger_GameSuccess", GameSuccess);
        //the phone is rated once, by its memory: 2 GB and up good, 1 GB and up middle, less bad
        int memory = SystemInfo.systemMemorySize;
        GetPhoneLevel = memory >= 2048 ? 1 : memory >= 1024 ? 2 : 3;
        FlurryManager.RecordFlurry((FlurryManager.Event_PhoneQuality)(GetPhoneLevel - 1));
        IsFirstEnterGame = PlayerPrefs.GetInt("PlayerPrefs_IsFirstEnterGame", 1) == 1;
        PlayerPrefs.SetInt("PlayerPrefs_IsFirstEnterGame", 0);
        DateTime now = DateTime.Now;
        int today = now.Year * 10000 + now.Month * 100 + now.Day;
        if (PlayerPrefs.GetInt("PlayerPrefs_LastLoginDay", 0) != today) {
            PlayerPrefs.SetInt("PlayerPrefs_LastLoginDay", today);
            PlayerPrefs.SetInt("PlayerPrefs_LoginDays", PlayerPrefs.GetInt("PlayerPrefs_LoginDays", 0) + 1);
        }
    }

    void Start() {
        Messenger.Broadcast("Messenger_StartGame");
    }

    void Update() {
        if (isPauseUI || GameUI.IsPressGameUIBtn) {
            return;
        }
        Vector3 pointerPos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0)) {
            isPress = true;
            isTurning = false;
            lastPointerPos = pointerPos;
        }
        if (isPress && (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))) {
            float dx = pointerPos.x - lastPointerPos.x;
            lastPointerPos = pointerPos;
            if (dx != 0) {
                if (!isTurning) {
                    isTurning = true;
                    Messenger.Broadcast("Messenger_TurnCylinder");
                }
                //a positive turn about world up is clockwise seen from above
                Transform tower = MSingleton<PlatformManager>.Instance.transform;
                tower.rotation = Quaternion.AngleAxis(dx * rotateSensitivity, Vector3.up) * tower.rotation;
                Messenger.Broadcast(dx > 0 ? "Messenger_RotateCW" : "Messenger_RotateCCW");
            }
        }
        if (isPress && Input.GetMouseButtonUp(0)) {
            isPress = false;
            Messenger.Broadcast("Messenger_GetButtonUp");
        }
    }

    void ChangeGameType(GameType type) {
        CurrGameType = type;
    }

    void StartGame() {
        isHasSurvive = false;
    }

    void Revive() {
        isHasSurvive = true;
    }

    void GameSuccess() {
        if (CurrGameType == GameType.Endless) {
            return;
        }
        PlayerPrefsManger.CURRLEVEL++;
        //the success glow (SuccessEffect) shows for 2 s, then the transition starts the next level
        CancelInvoke("OpenNextLevel");
        Invoke("OpenNextLevel", 2f);
    }

    void OpenNextLevel() {
        Messenger.Broadcast("Messenger_OpenTransitionUI");
    }

    //has the player revived in this run
    public static bool GetIsHasSurvive() {
        return isHasSurvive;
    }

    public static bool GetIsFirstDead() {
        return PlayerPrefs.GetInt("PlayerPrefs_IsFirstDead", 1) == 1;
    }

    public static void SetFirstDead() {
        PlayerPrefs.SetInt("PlayerPrefs_IsFirstDead", 0);
    }
}
