/*
 * Builds, advances and tears down the vertical column of platforms and background cylinders for
 * one run, either as a story level or in endless mode. A game-start message runs Init, which
 * clears the previous run and spawns the first platforms from pooled prefabs, each 16 units below
 * the last and turned by an accumulating yaw. Story platforms sit in the static currPlatforms
 * list, each preceded by four trigger platforms; endless platforms flow through the static
 * platformsQueue. Each pass message breaks the current platform, moves to the next entry and
 * builds one more at the bottom, so only a short window exists ahead of the ball. Revive inserts a
 * fresh platform above the current one, and helper methods track drop effects, fading cylinders
 * and the cylinders that parent music notes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UI;
using Thunder.AB;

/// <summary>
/// Reached by other code as MSingleton&lt;PlatformManager&gt;.Instance. Most run state lives in
/// instance fields, but the platform list, the queue and the current index are static so that the
/// static getters GetCurrPlatform and GetCurrPlatformPos can read them without an instance.
/// </summary>
public class PlatformManager : MSingleton<PlatformManager> {

    public Color[] lightLineColorArr;
    public Transform cylindersParent;
    /// <summary>
    /// Vertical length of one background cylinder segment. Every stacking loop steps by this
    /// amount, so a value of 125.6 places segments end to end; the CylinderHeight setter replaces
    /// it for stacks built afterwards.
    /// </summary>
    float cylinderHeight = 125.6f;
    /// <summary>
    /// Every cylinder spawned for the story column, continuous and fixed-height alike, so that
    /// ClearCylinders can return all of them to the pool.
    /// </summary>
    List<GameObject> currCylinders = new List<GameObject>();//存放此次需显示柱子的数组
    /// <summary>
    /// Index in currPlatforms of the entry the ball is currently above. It starts at 0, the first
    /// platform, and rises by one per pass, counting trigger platforms too, so story platform k
    /// sits at index 5 * (k + 1).
    /// </summary>
    static int currPlatformIndex = 0;//静态的哦~
    /// <summary>
    /// Set to the list size at the moment the last platform is added.
    /// </summary>
    int currPlatformsCount=0;//当前关柱子数量
    /// <summary>
    /// Running yaw in degrees given to the next story or endless platform. Each new platform adds a
    /// random signed step, so turns accumulate down the column; Init resets it to -20.
    /// </summary>
    float constructAngle = -20f;
    /// <summary>
    /// Local Y of the most recently placed platform. Each new platform subtracts its step first, so
    /// story platforms land at 0, -16, -32 and so on.
    /// </summary>
    float currentYOffset = 0;
    /// <summary>
    /// Next story index to build. Init builds indices -1 through 4 and leaves this at 6, and each
    /// later spawn builds currBornIndex - 1, so the first platform built during play is index 5,
    /// then 6, then 7.
    /// </summary>
    int currBornIndex = 0;
    /// <summary>
    /// Spacing between revive trigger platforms; BornReviveTriggerPlatform overwrites it with 3 on
    /// every call.
    /// </summary>
    public float offset = 0.2f;
    public float duration = 0.3f;
    StageStory currStageStory;
    /// <summary>
    /// Revives used in the current run; Init resets it to zero.
    /// </summary>
    int reviveCount = 0;
    public AnimationCurve curve;
    public AnimationCurve platformRotateCurve;
    public AnimationCurve platformRotateCurveTest;
    public AnimationCurve pianoKeyAnimaCurve;
    public AnimationCurve pianoLightLineAnimaCurve;
    public Material pianoKeyOriMat;
    public Material pianoKeyBeHitMat;
    public Material pianoKeyBeBreakMat;
    public Material pianoKeyRedMat;
    /// <summary>
    /// Cylinders lying more than 15 units below the current platform, kept in top-to-bottom order.
    /// UpdateMusicNoteCylinder trims from the front as the ball descends, and GetNoteParentCylinder
    /// picks the first one that is deep enough.
    /// </summary>
    List<Transform> musicNoteRotateCylinders = new List<Transform>();
    /// <summary>
    /// Maps a platform to the fixed-height cylinder spawned for it. HitPlatform fades and
    /// unregisters that cylinder, and Revive replaces it; Dictionary.Add throws if the same
    /// platform is registered twice.
    /// </summary>
    Dictionary<Transform, Transform> platformCylinderDic = new Dictionary<Transform, Transform>();
    /// <summary>
    /// Turns on the per-platform cylinders placed by BornStoryFixedHeightCylinderNew.
    /// </summary>
    public bool isFixedHeightCylinderNew = true;
    /// <summary>
    /// When set, BornStoryCylinders builds a downward stack under musicBoxTrans instead of the
    /// column around the platforms.
    /// </summary>
    public bool isMusicBoxCylinders = false;
    public Transform musicBoxTrans;
    public Animator musicBoxAnim;
    List<Transform> delayCylinders = new List<Transform>();
    /// <summary>
    /// Platforms whose break has started but that have not yet gone back to the pool.
    /// ClearPlatforms uses this list to put their parts back when a restart interrupts the
    /// restoring coroutine.
    /// </summary>
    List<PlatformEntity> destroyingPlatformEntities = new List<PlatformEntity>();
    /// <summary>
    /// Cache from a platform transform to its PlatformEntity, filled as story platforms are built.
    /// Pooled transforms come back with the same component, and no code here removes entries.
    /// </summary>
    Dictionary<Transform, PlatformEntity> platformTransEntityDic = new Dictionary<Transform, PlatformEntity>();
    /// <summary>
    /// Story-mode entries from top to bottom: the first platform, then for each later platform its
    /// four trigger platforms followed by the platform itself.
    /// </summary>
    static List<GameObject> currPlatforms = new List<GameObject>();
    /// <summary>
    /// Endless-mode platforms in descent order; the head is the current platform.
    /// </summary>
    static Queue<Transform> platformsQueue = new Queue<Transform>();

    /// <summary>
    /// Per-tier bags that BornStoryItem reads by position within the tier. A 0 picks the tier's
    /// regular prefab, a 1 its special prefab and a 2 an easier substitute; SetSpecialPlatformList
    /// fills them.
    /// </summary>
    List<int> startSpecialList = new List<int>();
    List<int> easySpecialList = new List<int>();
    List<int> normalSpecialList = new List<int>();
    List<int> hardSpecialList = new List<int>();
    List<int> veryHardSpecialList = new List<int>();

    List<Vector3> fixedLevelPosList = new List<Vector3>();
    List<Vector3> fixedLevelEulList = new List<Vector3>();
    /// <summary>
    /// Resource paths of the fixed-level platforms in play order; fixedLevelsRotList holds the
    /// prefab rotation for the same slot.
    /// </summary>
    List<string> fixedLevelsList = new List<string>();
    List<Quaternion> fixedLevelsRotList = new List<Quaternion>();

    /// <summary>
    /// Guards InitPool so that preloading happens only once per manager.
    /// </summary>
    bool isInitPool = false;
    public Material staveMat;
    float passIndex = 0;
    public Material normalPlatformMat;
    public Material failPlatformMat;
    public Material triggerPlatformMat;
    public Material beShockPlatformMat;
    float angle1;
    float fufufuf = 18f;
    public float currentYOffsetOffset = 0;
    public Transform ____TriggerPlatformParent;
    /// <summary>
    /// Run progress as a fraction. Endless mode counts passed platforms against 30, so 15 passes
    /// give 0.5 and the value exceeds 1 after 30. Story mode divides the current index by the total
    /// number of entries: one first platform, five per story platform (four triggers plus itself)
    /// and five for the last. With count 20 that is 20 * 5 + 5 + 1 = 106, so index 53 gives 0.5.
    /// </summary>
    public float GetProcess {
        get {
            if (GameController.CurrGameType == GameType.Endless) {
                return passLevelCount / 30f;
            }
            return Mathf.Max(0, currPlatformIndex) * 1.0f / (currStageStory.count * (GetTriggerPlatformCount() + 1) + (GetTriggerPlatformCount() + 1) + 1);
        }
    }
    public StageStory CurrStageStory {
        get
        {
            return currStageStory;
        }
    }
    /// <summary>
    /// Calls the singleton base first, then subscribes to the messages that drive the manager.
    /// Starting a game runs Init, passing a platform advances the column with or without a shock
    /// flag, and a revive inserts a new platform.
    /// </summary>
    void Awake() {
        base.Awake();
        Messenger.AddListener<int, bool>("Messenger_PassPlatform_Shock", DestroyCurrPlatform_Showck);
        Messenger.AddListener<int>("Messenger_PassPlatform", DestroyCurrPlatform);
        Messenger.AddListener("Messenger_StartGame", Init);
        Messenger.AddListener("Messenger_Revive", Revive);
    }
    /// <summary>
    /// Resets everything from the previous run and builds the opening window. Coroutines are
    /// stopped before the clears so that no pending break or fade touches objects after they return
    /// to the pool. ClearPlatforms and ClearCylinders then restore whatever those coroutines would
    /// have restored.
    /// </summary>
    void Init() {
        // Frees unused assets and forces a collection before the new level's objects are spawned.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        MSingleton<PlatformProp_Acc>.Instance.DespawnAll();
        StopAllCoroutines();
        ClearPlatforms();
        ClearCylinders();
        // Resets the build cursors so the new column starts at the origin with the same opening
        // yaw.
        currPlatformIndex = 0;
        constructAngle = -20f;
        currentYOffset = 0;
        currBornIndex = 0;
        reviveCount = 0;
        // The pool is filled on the first start only; later starts reuse it.
        if (!isInitPool) {
            InitPool();
        }
        // Notes and staves of the previous run are released before any new cylinder is built,
        // since both builders hand fresh cylinders to StaveController.
        MSingleton<RotateMusicNoteController>.Instance.DespawnAllNote();
        MSingleton<StaveController>.Instance.DespawnAllCylinders();
        // Endless mode uses the queue and its own cylinder stack instead of story data.
        if (GameController.CurrGameType == GameType.Endless) {
            InitEndlessPlatform();
            InitEndlessCylinders();
        } else {
            // The level is capped at the number of story entries, so a saved level past the end
            // replays the last one. Groups other than A cap against the new data set instead.
            int level = Mathf.Min(PlayerPrefsManger.CURRLEVEL, DataManager.GetStageStoryCount());
            if(ABTest.GetCurrABTypeStr()!="A") {
                level = Mathf.Min(PlayerPrefsManger.CURRLEVEL, DataManager.GetStageStoryNewCount());
            }
            // The level-start event is recorded only for levels below 100.
            if (PlayerPrefsManger.CURRLEVEL<100) {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Start, PlayerPrefsManger.CURRLEVEL.ToString());
            }
            // Picks the old or new story table; the same choice is used for the bags below and for
            // every later build through currStageStory.
            if(ABTest.IsReadNewStoryData()) {
                currStageStory = DataManager.GetStageStoryNewByID(level);
            } else {
                currStageStory = DataManager.GetStageStoryByID(level);
            }
            int storyCount = DataManager.GetStageStoryByID(level).count;
            if(ABTest.IsReadNewStoryData()) {
                storyCount = DataManager.GetStageStoryNewByID(level).count;
            }
            StageStory stageStory = null;
            if(ABTest.IsReadNewStoryData()) {
                stageStory = DataManager.GetStageStoryNewByID(level);
            } else {
                stageStory = DataManager.GetStageStoryByID(level);
            }
            // The bags are filled before any platform is built, because BornStoryItem indexes into
            // them.
            SetSpecialPlatformList(stageStory);
            //固定关卡程序生成
            if (ABTest.IsFixedLevel()) {
                for (int i = 0; i < 28; i++) {
                    // Fixed layouts cycle through three folders: level 1 uses folder 1, level 4
                    // uses folder 1 again, and level 5 uses folder 2.
                    int level1 = (PlayerPrefsManger.CURRLEVEL - 1)%3 + 1;
                    Transform[] fixedLevels = Resources.LoadAll<Transform>("Platforms/FixedLevel/" + level1 + "/");
                    // The lists are padded to one slot per prefab so the slots can then be filled
                    // out of load order.
                    fixedLevelsList = new List<string>();
                    fixedLevelsRotList = new List<Quaternion>();
                    for(int j=0;j<fixedLevels.Length;j++) {
                        fixedLevelsList.Add(string.Empty);
                        fixedLevelsRotList.Add(Quaternion.identity);
                    }
                    for (int j = 0; j < fixedLevels.Length; j++) {
                        // Each prefab name starts with its 1-based slot number before the word
                        // fixed, so a name beginning with 3fixed goes into slot 2.
                        int index = int.Parse(fixedLevels[j].name.Split(new string[] { "fixed" }, StringSplitOptions.None)[0]) - 1;
                        fixedLevelsList[index] = "Platforms/FixedLevel/" + level1 + "/" + fixedLevels[j].name;
                        fixedLevelsRotList[index] = fixedLevels[j].rotation;
                    }
                }
                // Index 0 is the first platform, 1 through Count are the fixed platforms and Count
                // + 1 is the last, so the whole fixed level is built up front.
                for (int i = 0; i < fixedLevelsList.Count + 2; i++) {
                    BornStoryItem_FixedLevel(i);
                }
                // A build index far past any story count, so nothing more is built;
                // _DestroyCurrPlatform also skips building while fixed levels are on.
                currBornIndex = 999999999;
            } else {
                // Builds story indices -1 through 4, the first platform plus five more, each with
                // its trigger platforms. The rest appear one at a time as the ball descends.
                for (int index = -1; index < 5; index++) {
                    if (ABTest.IsUseNewStoryLogic()) {
                        BornStoryItemNew(stageStory, index);
                    } else {
                        BornStoryItem(stageStory, index);
                    }
                    currBornIndex++;
                }
            }
            // The continuous background column is only used when the theme does not supply
            // fixed-height cylinders per platform.
            if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
                BornStoryCylinders();
            }
        }
        passIndex = 0;
    }



    public float CylinderHeight {
        set{
            cylinderHeight = value;
        }
    }


    /// <summary>
    /// Builds one bag per difficulty tier, with one code per platform of that tier, then reorders
    /// each bag with GameUtility.ShuffleListOrder. For example, easyCount 3 and easyCount_special 1
    /// give four entries, three 0s and one 1, so one easy platform in four uses the special prefab.
    /// </summary>
    void SetSpecialPlatformList(StageStory storyData) {
        startSpecialList.Clear();
        easySpecialList.Clear();
        normalSpecialList.Clear();
        hardSpecialList.Clear();
        veryHardSpecialList.Clear();
        for (int i = 0; i < storyData.startCount; i++) {
            startSpecialList.Add(0);
        }
        for (int i = 0; i < storyData.startCount_special; i++) {
            startSpecialList.Add(1);
        }
        GameUtility.ShuffleListOrder(startSpecialList);
        for (int i = 0; i < storyData.easyCount; i++) {
            easySpecialList.Add(0);
        }
        for (int i = 0; i < storyData.easyCount_special; i++) {
            easySpecialList.Add(1);
        }
        GameUtility.ShuffleListOrder(easySpecialList);
        for (int i = 0; i < storyData.middleCount; i++) {
            normalSpecialList.Add(0);
        }
        for (int i = 0; i < storyData.middleCount_special; i++) {
            normalSpecialList.Add(1);
        }
        // A code 2 in the middle tier makes BornStoryItem use a start prefab with start-tier
        // angles.
        for (int i = 0; i < storyData.middleCount_begin; i++) {
            normalSpecialList.Add(2);
        }
        GameUtility.ShuffleListOrder(normalSpecialList);
        for (int i = 0; i < storyData.hardCount; i++) {
            hardSpecialList.Add(0);
        }
        for (int i = 0; i < storyData.hardCount_special; i++) {
            hardSpecialList.Add(1);
        }
        // A code 2 in the hard and very hard tiers uses an easy prefab with easy-tier angles.
        for (int i = 0; i < storyData.hardCount_easy; i++) {
            hardSpecialList.Add(2);
        }
        GameUtility.ShuffleListOrder(hardSpecialList);
        for (int i = 0; i < storyData.veryHardCount; i++) {
            veryHardSpecialList.Add(0);
        }
        for (int i = 0; i < storyData.veryHardCount_special; i++) {
            veryHardSpecialList.Add(1);
        }
        for (int i = 0; i < storyData.veryHardCount_easy; i++) {
            veryHardSpecialList.Add(2);
        }
        GameUtility.ShuffleListOrder(veryHardSpecialList);
    }

    /// <summary>
    /// Preloads five instances of every platform prefab path and thirty trigger platforms into
    /// Pool_Platform. Thirty are preloaded because every story platform brings four triggers. The
    /// flag is set first, so this runs once even across restarts.
    /// </summary>
    void InitPool() {
        isInitPool = true;
        string[] paths = PlatformPath.GetAllPath();
        for (int i = 0; i < paths.Length; i++) {
            MSingleton<PoolController>.Instance.PreLoad(paths[i], "Pool_Platform", 5);
        }
        MSingleton<PoolController>.Instance.PreLoad(ConstantVar.ResourcePath_TriggerPlatform, "Pool_Platform", 30);
    }
    /// <summary>
    /// Returns every active story platform to the pool and resets it to the state a fresh spawn
    /// expects. It then does the same for endless platforms and for platforms caught mid-break.
    /// </summary>
    void ClearPlatforms() {
        for (int i = 0; i < currPlatforms.Count; i++) {
            
            // Inactive entries were already despawned when they broke, so only active ones are
            // returned here.
            if (currPlatforms[i].activeSelf) {
                DespawnDropEffect(currPlatforms[i].transform);
                PoolManager.Pools["Pool_Platform"].Despawn(currPlatforms[i].transform);
                PlatformEntity pE = null;
                if (platformTransEntityDic.ContainsKey(currPlatforms[i].transform)) {
                    pE = platformTransEntityDic[currPlatforms[i].transform];
                } else {
                    pE = currPlatforms[i].GetComponent<PlatformEntity>();
                }
                // Piano keys may still carry the hit or broken material, so the original white and
                // red materials are put back before the instance is reused.
                for (int j = 0; j < pE.whiteKeyRendererList.Count; j++) {
                    pE.whiteKeyRendererList[j].renderer.material = pianoKeyOriMat;
                }
                for (int j = 0; j < pE.redKeyRendererList.Count; j++) {
                    pE.redKeyRendererList[j].renderer.material = pianoKeyRedMat;
                }
                pE.Reset();
                pE.BeforeShock();
                MSingleton<DoMeshCut>.Instance.DespawnPlatform(currPlatforms[i].transform);
                MSingleton<PlatformCylinders>.Instance.Despawn(currPlatforms[i].transform);
            }
        }
        // The list is static, so it must be emptied here or the next run would start with stale
        // entries.
        currPlatforms.Clear();
        // Endless platforms only need their drop effects and their pool entry released.
        foreach (Transform platform in platformsQueue) {
            if (platform.gameObject.activeSelf) {
                DespawnDropEffect(platform);
                PoolManager.Pools["Pool_Platform"].Despawn(platform);
            }
        }
        platformsQueue.Clear();
        // Entities still in their break lost their restore coroutine when Init stopped all
        // coroutines. Their rigidbodies, part poses, rotators, movers, colliders and key materials
        // are restored here, using the original local poses stored on the entity.
        for (int i = 0; i < destroyingPlatformEntities.Count; i++) {

            destroyingPlatformEntities[i].SetDrop = false;
            for (int j = 0; j < destroyingPlatformEntities[i].platformFlyRigList.Count; j++) {
                destroyingPlatformEntities[i].platformFlyRigList[j].isKinematic = true;
            }
            for (int j = 0; j < destroyingPlatformEntities[i].platformPartTransforms.Count; j++) {
				destroyingPlatformEntities [i].platformPartTransforms [j].localPosition = destroyingPlatformEntities [i].platformPartOriPos [destroyingPlatformEntities [i].platformPartTransforms [j]];
				destroyingPlatformEntities [i].platformPartTransforms [j].localRotation = destroyingPlatformEntities [i].platformPartOriRot [destroyingPlatformEntities [i].platformPartTransforms [j]];
            }
            for (int j = 0; j < destroyingPlatformEntities[i].platformRotateList.Count; j++) {
                destroyingPlatformEntities[i].platformRotateList[j].StartRotate();
            }
            for (int j = 0; j < destroyingPlatformEntities[i].platformVerticalMoveList.Count; j++) {
                destroyingPlatformEntities[i].platformVerticalMoveList[j].StartMove();
            }
            for (int j = 0; j < destroyingPlatformEntities[i].PlatformColliders.Count; j++) {
                destroyingPlatformEntities[i].PlatformColliders[j].enabled = true;
            }

            for (int j = 0; j < destroyingPlatformEntities[i].whiteKeyRendererList.Count; j++) {
                destroyingPlatformEntities[i].whiteKeyRendererList[j].renderer.material = pianoKeyOriMat;
            }
            for (int j = 0; j < destroyingPlatformEntities[i].redKeyRendererList.Count; j++) {
                destroyingPlatformEntities[i].redKeyRendererList[j].renderer.material = pianoKeyRedMat;
            }
        }
        destroyingPlatformEntities.Clear();
        // All drop-effect bookkeeping is dropped; effects tied to active platforms were despawned
        // above.
        platfromDropDic.Clear();
    }
    /// <summary>
    /// Returns all cylinders of the previous run to the pool. Cylinders that were mid-fade are
    /// restored through BeOri first, because Init stopped their fade coroutines.
    /// </summary>
    void ClearCylinders() {
        delayCylinders.Clear();
        if(musicBoxTrans!=null) {
            // Parks the music box 120 units up in local space, above the new column.
            musicBoxTrans.localPosition = Vector3.up * 120;
        }
        platformCylinderDic.Clear();
        for (int i = 0; i < ceList.Count; i++) {
            ceList[i].BeOri();
        }
        ceList.Clear();
        for (int i = 0; i < currCylinders.Count; i++) {
            if (currCylinders[i]!=null) {
                PoolManager.Pools["Pool_Platform"].Despawn(currCylinders[i].transform);
            }
        }
        currCylinders.Clear();
        foreach (Transform cy in cylindersQueue) {
            if(cy!=null) {
                PoolManager.Pools["Pool_Platform"].Despawn(cy);
            }
        }
        cylindersQueue.Clear();


    }
    /// <summary>
    /// Builds the continuous background column for a story level: a stack tall enough for the
    /// level's depth plus spare segments above, then fifteen more below, all handed to
    /// StaveController. It must run after the first platforms exist, because it reads
    /// currPlatforms[0] and the current platform position.
    /// </summary>
    void BornStoryCylinders() {
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder) {
            return;
        }
        if(MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
            return;
        }
        if(isMusicBoxCylinders) {
            BornMusicBoxCylinders();
            return;
        }
        musicNoteRotateCylinders.Clear();
        //确定音阶位置
        List<Transform> staveList = new List<Transform>();
        Vector3 pos = GetCurrPlatformPos();
        //生成主题柱子
        float height = currStageStory.startHeight * currStageStory.GetStartCount() + currStageStory.GetEasyCount() * currStageStory.easyHeight + currStageStory.GetMiddleCount() * currStageStory.middleHeight + currStageStory.hardHeight * currStageStory.GetHardCount() + currStageStory.GetVeryHardCount() * currStageStory.veryHardHeight;
        if (ABTest.IsUseNewStoryLogic()) {
            height = 15 * currStageStory.startCount + currStageStory.easyCount * 15 + currStageStory.middleCount * 17.5f + 18 * currStageStory.hardCount;
        }
        // The stack starts that far below the first platform and is built upward.
        float posY = currPlatforms[0].transform.localPosition.y - height;
        float currY = posY;
        // The segment count is height / cylinderHeight rounded down, plus nine spares. For
        // example, height 400 with cylinderHeight 125.6 gives 3 + 9 = 12 segments, running from
        // local Y -400 up to -400 + 11 * 125.6 = 981.6.
        for (int i = 0; i < (int)(height / cylinderHeight) + 2 + 5 + 2; i++) {
            Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            cylinder.SetParent(cylindersParent, false);
            cylinder.localRotation = Quaternion.Euler(Vector3.zero);
            cylinder.localScale = Vector3.one;
            cylinder.localPosition = Vector3.up * currY;
            currCylinders.Add(cylinder.gameObject);
            currY += cylinderHeight;
            // Only segments lying more than 15 units below the current platform may host music
            // notes.
            if (pos.y - cylinder.position.y > 15f) {
                musicNoteRotateCylinders.Add(cylinder);
            }
            staveList.Add(cylinder);
        }
        // Both lists were filled bottom-up. Reversing them makes them top-down, which
        // UpdateMusicNoteCylinder and GetNoteParentCylinder rely on when they trim from the front.
        staveList.Reverse();
        musicNoteRotateCylinders.Reverse();

        //生成底部柱子
        Vector3 lowestPos = currCylinders[0].transform.localPosition;
        for (int i = 0; i < 15; i++) {
            Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            cylinder.SetParent(cylindersParent, false);
            cylinder.localRotation = Quaternion.Euler(Vector3.zero);
            cylinder.localScale = Vector3.one;
            cylinder.localPosition = Vector3.down * (i + 1) * cylinderHeight + lowestPos;
            currCylinders.Add(cylinder.gameObject);
            if (pos.y - cylinder.position.y > 15f) {
                musicNoteRotateCylinders.Add(cylinder);
            }
            staveList.Add(cylinder);
        }
        for (int i = 0; i < staveList.Count; i++) {
            MSingleton<StaveController>.Instance.BornCylinders(staveList[i]);
        }
    }
    /// <summary>
    /// Stacks cylinders downward, starting one segment below the music box, enough to cover the
    /// level height plus ten segments. Unlike the main column it leaves the music-note list empty.
    /// </summary>
    void BornMusicBoxCylinders() {
        musicNoteRotateCylinders.Clear();
        Vector3 pos = musicBoxTrans.localPosition;
        float height = currStageStory.startHeight * currStageStory.startCount + currStageStory.easyCount * currStageStory.easyHeight + currStageStory.middleCount * currStageStory.middleHeight + currStageStory.hardHeight * currStageStory.hardCount + currStageStory.veryHardCount * currStageStory.veryHardHeight;

        float currY = pos.y - cylinderHeight;
        for(int i=0;i< (int)(height / cylinderHeight) + 10;i++) {
            Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            cylinder.SetParent(cylindersParent, false);
            cylinder.localRotation = Quaternion.Euler(Vector3.zero);
            cylinder.localScale = Vector3.one;
            cylinder.localPosition = Vector3.up * currY;
            currY -= cylinderHeight;
            currCylinders.Add(cylinder.gameObject);
            MSingleton<StaveController>.Instance.BornCylinders(cylinder);
        }
    }

    /// <summary>
    /// Places one cylinder of the given height type at the platform's position; does nothing unless
    /// the theme uses fixed-height cylinders.
    /// </summary>
    void BornStoryFixedHeightCylinder(Vector3 pos, PlatformPath.CylinderHeightType type) {
        if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
            return;
        }
        string path = PlatformPath.GetCylinderPath(type);
        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform");
        cylinder.SetParent(cylindersParent, false);
        cylinder.localRotation = Quaternion.Euler(Vector3.zero);
        cylinder.localScale = Vector3.one;
        cylinder.position = pos;
        currCylinders.Add(cylinder.gameObject);
    }
    /// <summary>
    /// Places one cylinder 4 units above the platform and registers it in platformCylinderDic, so
    /// HitPlatform can later fade it and Revive can replace it. Calling this twice for the same
    /// platform without removing the entry makes Dictionary.Add throw.
    /// </summary>
    void BornStoryFixedHeightCylinderNew(Transform platform, PlatformPath.CylinderHeightTypeNew type) {
        if(!isFixedHeightCylinderNew) {
            return;
        }
        Vector3 pos = platform.position;
        string path = PlatformPath.GetCylinderPathNew(type);
        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform");
        cylinder.SetParent(cylindersParent, false);
        cylinder.localRotation = Quaternion.Euler(Vector3.zero);
        cylinder.localScale = Vector3.one;
        cylinder.position = pos + Vector3.up * 4;
        currCylinders.Add(cylinder.gameObject);
        platformCylinderDic.Add(platform, cylinder);
    }
    /// <summary>
    /// Same placement as the overload above, but the cylinder is not registered. It is used for the
    /// filler columns above the first platform and below the last.
    /// </summary>
    void BornStoryFixedHeightCylinderNew(Vector3 pos, PlatformPath.CylinderHeightTypeNew type) {
        if (!isFixedHeightCylinderNew) {
            return;
        }
        string path = PlatformPath.GetCylinderPathNew(type);
        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform");
        cylinder.SetParent(cylindersParent, false);
        cylinder.localRotation = Quaternion.Euler(Vector3.zero);
        cylinder.localScale = Vector3.one;
        cylinder.position = pos + Vector3.up * 4;
        currCylinders.Add(cylinder.gameObject);
    }

    /// <summary>
    /// 固定关卡创建
    /// </summary>
    Transform BornStoryItem_FixedLevel(int index) {
        // Index 0 spawns the first platform at the origin, index fixedLevelsList.Count + 1 spawns
        // the last platform, and any index in between spawns the prefab for slot index - 1 with
        // its stored rotation. Each platform sits 16 below the last entry of currPlatforms. That
        // entry is the previous platform, because trigger platforms are inserted before it.
        Transform currPlatform = null;
        if (index == 0) {
            currPlatform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform");
            currPlatform.SetParent(transform, false);
            currPlatform.localPosition = Vector3.zero;
            currPlatform.localRotation = Quaternion.identity;
            currPlatform.localScale = Vector3.one;
            currPlatforms.Add(currPlatform.gameObject);
        } else if (index == fixedLevelsList.Count + 1) {
            currPlatform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform");
            currPlatform.SetParent(transform, false);
            currPlatform.localPosition = Vector3.up * (currPlatforms[currPlatforms.Count - 1].transform.localPosition.y - 16);
            currPlatform.localRotation = Quaternion.identity;
            currPlatform.localScale = Vector3.one;
            currPlatforms.Add(currPlatform.gameObject);
            //生成触发板
            BornTriggerPlatform(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
        } else {
            currPlatform = MSingleton<PoolController>.Instance.SpawnItem(fixedLevelsList[index - 1], "Pool_Platform");
            currPlatform.SetParent(transform, false);
            currPlatform.localPosition = Vector3.up * (currPlatforms[currPlatforms.Count - 1].transform.localPosition.y - 16);
            currPlatform.localRotation = fixedLevelsRotList[index - 1];
            currPlatform.localScale = Vector3.one;
            currPlatforms.Add(currPlatform.gameObject);
            //生成触发板
            BornTriggerPlatform(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
        }
        return currPlatform;
    }
    /// <summary>
    /// 创建奖励关
    /// </summary>
    Transform BornBonusLevel(int index) {
        Transform currPlatform = null;
        float per = 0f;
        if (index != 31) {
            currPlatform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform");
            currPlatform.SetParent(transform, false);
            if (index != 0) {
                currPlatform.localPosition = Vector3.up * (currPlatforms[currPlatforms.Count - 1].transform.localPosition.y - 16);
                per = Mathf.PerlinNoise((index - 1) * 0.2f, angle1) - 0.5f;
                currPlatform.localRotation = Quaternion.Euler(0, per * 180 - 90, 0);
            } else {
                currPlatform.localPosition = Vector3.zero;
                currPlatform.localRotation = Quaternion.identity;
            }
            currPlatform.localScale = Vector3.one;
            currPlatforms.Add(currPlatform.gameObject);
            if (index != 0) {
                //生成触发板
                BornTriggerPlatform(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
            }
            MSingleton<PlatformCylinders>.Instance.BornCylinder(currPlatform, 16);
        } else {
            currPlatform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform");
            currPlatform.SetParent(transform, false);
            currPlatform.localPosition = Vector3.up * (currPlatforms[currPlatforms.Count - 1].transform.localPosition.y - 16);
            currPlatform.localRotation = Quaternion.identity;
            currPlatform.localScale = Vector3.one;
            currPlatforms.Add(currPlatform.gameObject);
            BornTriggerPlatform(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
        }
        return currPlatform;
    }

    /// <summary>
    /// 根据关卡数据创建柱子
    /// </summary>
    Transform BornStoryItem(StageStory stageStory, int index) {
        // Builds story platform number index with its cylinders and trigger platforms. -1 is the
        // first platform, 0 to count - 1 are tiered platforms chosen from the bags, count is the
        // last platform, and anything past count returns null without spawning.
        if (index > stageStory.count) {
            return null;
        }
        bool isFirst = false;
        bool isLast = false;
        GameObject platform = null;
        // type picks the theme's fixed-height cylinder and newType the per-platform cylinder; the
        // first platform and the harder tiers use taller ones.
        PlatformPath.CylinderHeightType type = PlatformPath.CylinderHeightType.height15;
        PlatformPath.CylinderHeightTypeNew newType = PlatformPath.CylinderHeightTypeNew.height150;
        if (index == -1) {
            isFirst = true;
            type = PlatformPath.CylinderHeightType.height18;
            newType = PlatformPath.CylinderHeightTypeNew.height180;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.zero;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
        }
        else if (index < stageStory.GetStartCount()) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            // Every story platform sits 16 below the previous one, whatever its tier.
            currentYOffset -= 16;
            // The bag is indexed by the platform's position within the start tier.
            string path = startSpecialList[index] == 1 ? PlatformPath.GetStartSpecialPath() : PlatformPath.GetStartPath();
            platform = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            // The next yaw step is added after this platform has taken the current angle.
            // Random.Range(-5, 6) yields -5 to 5, and Mathf.Sign returns 1 for zero, so the turn
            // is positive 6 times in 11. Its size comes from the tier's angle range.
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.startAngleMin, stageStory.startAngleMax);
        } else if (index < stageStory.GetStartCount() + stageStory.GetEasyCount()) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= 16;
            // Index minus the start count gives the position within the easy tier; with
            // GetStartCount 4, index 6 reads easySpecialList[2].
            string path = easySpecialList[index - stageStory.GetStartCount()] == 1 ? PlatformPath.GetEasySpecialPath() : PlatformPath.GetEasyPath();
            platform = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.easyAngleMin, stageStory.easyAngleMax);
        } else if (index < stageStory.count) {
            // Middle tier; its bag position is index minus the start and easy counts.
            if (index < stageStory.GetStartCount() + stageStory.GetEasyCount() + stageStory.GetMiddleCount()) {

                type = PlatformPath.CylinderHeightType.height16;
                newType = PlatformPath.CylinderHeightTypeNew.height175;
                currentYOffset -= 16;
                float angle = 0f;
                if (normalSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount()] == 0) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                    // Random.Range(-5, 5) yields -5 to 4, so in these tiers the direction is even:
                    // 5 negative values and 5 non-negative ones.
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.middleAngleMin, stageStory.middleAngleMax);
                } else if (normalSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount()] == 1) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalSpecialPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.middleAngleMin, stageStory.middleAngleMax);
                } else {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.startAngleMin, stageStory.startAngleMax);
                }

                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
                // The step is chosen together with the prefab but still applied after placement,
                // so it turns the next platform.
                constructAngle += angle;
            } else if (index < stageStory.GetStartCount() + stageStory.GetEasyCount() + stageStory.GetMiddleCount() + stageStory.GetHardCount()) {
                type = PlatformPath.CylinderHeightType.height17;
                newType = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset -= 16;
                float angle = 0;
                if (hardSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount() - stageStory.GetMiddleCount()] == 0) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                } else if (hardSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount() - stageStory.GetMiddleCount()] == 1) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardSpecialPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                } else {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.easyAngleMin, stageStory.easyAngleMax);
                }
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
                constructAngle += angle;
            } else {
                type = PlatformPath.CylinderHeightType.height18;
                newType = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset -= 16;
                float angle = 0;
                // Very hard bag position: index minus the start, easy, middle and hard counts.
                if (veryHardSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount() - stageStory.GetMiddleCount() - stageStory.GetHardCount()] == 0) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.veryHardAngleMin, stageStory.veryHardAngleMax);
                } else if (veryHardSpecialList[index - stageStory.GetStartCount() - stageStory.GetEasyCount() - stageStory.GetMiddleCount() - stageStory.GetHardCount()] == 1) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardSpecialPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.veryHardAngleMin, stageStory.veryHardAngleMax);
                } else {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                    angle = Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(stageStory.easyAngleMin, stageStory.easyAngleMax);
                }
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
                constructAngle += angle;
            }
        } else {
            isLast = true;
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= 16;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
            // Records the total number of entries once the last platform is in place.
            currPlatformsCount = currPlatforms.Count;
        }

        // Toggling the pooled object off and on reruns its OnDisable and OnEnable, so a reused
        // platform restarts its own components.
        platform.SetActive(false);
        platform.SetActive(true);
        // Stops any TweenPosition carried by the prefab so it does not move the platform away from
        // the position just set.
        TweenPosition tPos = platform.GetComponent<TweenPosition>();
        if (tPos != null) {
            tPos.StopAllCoroutines();
            tPos.enabled = false;
        }
        //生成固定高度
        BornStoryFixedHeightCylinder(platform.transform.position, type);
        BornStoryFixedHeightCylinderNew(platform.transform, newType);
        // Fills the space above the first platform with ten tall cylinders, 18 apart and starting
        // 18 up. With the 4-unit offset, a first platform at Y 0 gets them at 22, 40 and so on up
        // to 184.
        if (isFirst) {
            Vector3 pos = platform.transform.position + Vector3.up * 18;
            for(int i=0;i<10;i++) {
                BornStoryFixedHeightCylinderNew(pos + Vector3.up * 18 * i, PlatformPath.CylinderHeightTypeNew.height180);
            }
        } else if(isLast) {
            {
                // Below the last platform, six cylinders go down in steps of 15 starting 15 below
                // it, forming a base under the end of the level.
                Vector3 pos = platform.transform.position - Vector3.up * 15;
                for (int i = 0; i < 6; i++) {
                    BornStoryFixedHeightCylinderNew(pos - Vector3.up * 15 * i, PlatformPath.CylinderHeightTypeNew.height150);
                }
            }
        }
        // Caches the platform's PlatformEntity, adding the component when the prefab lacks one, so
        // destroy and clear code can look it up by transform.
        if (!platformTransEntityDic.ContainsKey(platform.transform)) {
            if (platform.GetComponent<PlatformEntity>() != null) {
                platformTransEntityDic.Add(platform.transform, platform.GetComponent<PlatformEntity>());
            } else {
                platformTransEntityDic.Add(platform.transform, platform.AddComponent<PlatformEntity>());
            }
        }
        // Every platform except the first gets four trigger platforms filling the 16-unit gap
        // above it.
        if (!isFirst) {
            {
                //生成触发板
                BornTriggerPlatform(platform.transform, newType);
            }
        }
        // The last platform gets no PlatformCylinders column.
        if(!isLast) {
            MSingleton<PlatformCylinders>.Instance.BornCylinder(platform.transform, 16);
        }
        return platform.transform;
    }
    Transform BornStoryItem_old(StageStory stageStory, int index) {
        if (index > stageStory.count) {
            return null;
        }
        bool isFirst = false;
        bool isLast = false;
        GameObject platform = null;
        PlatformPath.CylinderHeightType type = PlatformPath.CylinderHeightType.height15;
        PlatformPath.CylinderHeightTypeNew newType = PlatformPath.CylinderHeightTypeNew.height150;
        if (index == -1) {
            isFirst = true;
            type = PlatformPath.CylinderHeightType.height18;
            newType = PlatformPath.CylinderHeightTypeNew.height180;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.zero;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
        }
        else if (index < stageStory.startCount) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= stageStory.startHeight;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.startAngleMin, stageStory.startAngleMax);
        } else if (index < stageStory.startCount + stageStory.easyCount) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= stageStory.easyHeight;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.easyAngleMin, stageStory.easyAngleMax);
        } else if (index < stageStory.count) {
            if(UnityEngine.Random.Range(stageStory.startCount + stageStory.easyCount , stageStory.count) < stageStory.startCount + stageStory.easyCount + stageStory.middleCount) {
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.middleAngleMin, stageStory.middleAngleMax);
                type = PlatformPath.CylinderHeightType.height16;
                newType = PlatformPath.CylinderHeightTypeNew.height160;
                currentYOffset -= stageStory.middleHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
            } else if(UnityEngine.Random.Range(stageStory.startCount + stageStory.easyCount, stageStory.count) < stageStory.startCount+stageStory.easyCount+stageStory.middleCount+stageStory.hardCount) {
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                type = PlatformPath.CylinderHeightType.height17;
                newType = PlatformPath.CylinderHeightTypeNew.height170;
                currentYOffset -= stageStory.hardHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
            } else {
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                type = PlatformPath.CylinderHeightType.height18;
                newType = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset -= stageStory.veryHardHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
            }
        } else {
            isLast = true;
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= stageStory.startHeight;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
            currPlatformsCount = currPlatforms.Count;
        }

        platform.SetActive(false);
        platform.SetActive(true);
        TweenPosition tPos = platform.GetComponent<TweenPosition>();
        if (tPos != null) {
            tPos.StopAllCoroutines();
            tPos.enabled = false;
        }
        //生成固定高度
        BornStoryFixedHeightCylinder(platform.transform.position, type);
        BornStoryFixedHeightCylinderNew(platform.transform, newType);
        if (isFirst) {
            Vector3 pos = platform.transform.position + Vector3.up * 18;
            for (int i = 0; i < 10; i++) {
                BornStoryFixedHeightCylinderNew(pos + Vector3.up * 18 * i, PlatformPath.CylinderHeightTypeNew.height180);
            }
        } else if (isLast) {
            {
                Vector3 pos = platform.transform.position - Vector3.up * 15;
                for (int i = 0; i < 6; i++) {
                    BornStoryFixedHeightCylinderNew(pos - Vector3.up * 15 * i, PlatformPath.CylinderHeightTypeNew.height150);
                }
            }
        }
        if (index >= 0 && index < stageStory.count - 6 && UnityEngine.Random.Range(0, 100) < 5) {
            MSingleton<PlatformProp_Acc>.Instance.Born(platform.transform);
        }
        return platform.transform;
    }
    /// <summary>
    /// Variant of BornStoryItem used when ABTest.IsUseNewStoryLogic is on. It ignores the bags and
    /// the per-level angle ranges, picks prefabs with small random chances and fixed yaw ranges per
    /// tier, and calls Init on the PlatformEntity as it caches it.
    /// </summary>
    Transform BornStoryItemNew(StageStory stageStory, int index) {
        if (index > stageStory.count) {
            return null;
        }
        bool isFirst = false;
        bool isLast = false;
        GameObject platform = null;
        PlatformPath.CylinderHeightType type = PlatformPath.CylinderHeightType.height15;
        PlatformPath.CylinderHeightTypeNew newType = PlatformPath.CylinderHeightTypeNew.height150;
        if (index == -1) {
            isFirst = true;
            type = PlatformPath.CylinderHeightType.height18;
            newType = PlatformPath.CylinderHeightTypeNew.height180;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.zero;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
        }
        else if (index < stageStory.startCount) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= 16;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            // Random.Range with ints excludes the maximum, so start-tier steps are 20 to 59
            // degrees, with direction split evenly.
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(20, 60);
        } else if (index < stageStory.startCount + stageStory.easyCount) {
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= 16;
            // About one easy platform in twenty uses a start prefab instead.
            if(UnityEngine.Random.Range(0,100)<5) {
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            } else {
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
            }
            
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.transform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(60, 80);
        } else if (index < stageStory.count) {
            if (index < stageStory.startCount + stageStory.easyCount + stageStory.middleCount) {
                // From this tier on, the step is added before placement, so the platform itself
                // takes the new angle, unlike the start and easy tiers.
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(80, 120);
                type = PlatformPath.CylinderHeightType.height16;
                newType = PlatformPath.CylinderHeightTypeNew.height175;
                currentYOffset -= 16;
                // Two independent 5% rolls: about 5% start, 4.75% easy and the remaining 90.25%
                // normal.
                if (UnityEngine.Random.Range(0, 100) < 5) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
                } else if (UnityEngine.Random.Range(0, 100) < 5) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                } else {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                }
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
            } else {
                // Every index past the middle tier, very hard included, builds a hard-tier
                // platform with steps of 90 to 179 degrees.
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(90, 180);
                type = PlatformPath.CylinderHeightType.height17;
                newType = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset -= 16;
                if (UnityEngine.Random.Range(0, 100) < 5) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                } else if (UnityEngine.Random.Range(0, 100) < 5) {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                } else {
                    platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform").gameObject;
                }
                currPlatforms.Add(platform);
                if (platform.transform.parent != transform) {
                    platform.transform.SetParent(transform, false);
                }
                platform.transform.localPosition = Vector3.up * currentYOffset;
                platform.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.transform.localScale = Vector3.one;
            }
        } else {
            isLast = true;
            type = PlatformPath.CylinderHeightType.height15;
            newType = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset -= 16;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(platform);
            if (platform.transform.parent != transform) {
                platform.transform.SetParent(transform, false);
            }
            platform.transform.localPosition = Vector3.up * currentYOffset;
            platform.transform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.transform.localScale = Vector3.one;
            currPlatformsCount = currPlatforms.Count;
        }

        // There is no off-and-on toggle in this variant; only the tween is stopped.
        TweenPosition tPos = platform.GetComponent<TweenPosition>();
        if (tPos != null) {
            tPos.StopAllCoroutines();
            tPos.enabled = false;
        }
        //生成固定高度
        BornStoryFixedHeightCylinder(platform.transform.position, type);
        BornStoryFixedHeightCylinderNew(platform.transform, newType);
        if (isFirst) {
            Vector3 pos = platform.transform.position + Vector3.up * 18;
            for (int i = 0; i < 10; i++) {
                BornStoryFixedHeightCylinderNew(pos + Vector3.up * 18 * i, PlatformPath.CylinderHeightTypeNew.height180);
            }
        } else if (isLast) {
            {
                Vector3 pos = platform.transform.position - Vector3.up * 15;
                for (int i = 0; i < 6; i++) {
                    BornStoryFixedHeightCylinderNew(pos - Vector3.up * 15 * i, PlatformPath.CylinderHeightTypeNew.height150);
                }
            }
        }
        if (!platformTransEntityDic.ContainsKey(platform.transform)) {
            if (platform.GetComponent<PlatformEntity>() != null) {
                platformTransEntityDic.Add(platform.transform, platform.GetComponent<PlatformEntity>());
                platform.GetComponent<PlatformEntity>().Init();
            } else {
                platformTransEntityDic.Add(platform.transform, platform.AddComponent<PlatformEntity>());
                platform.GetComponent<PlatformEntity>().Init();
            }
        }
        if (!isFirst) {
            {
                //生成触发板
                BornTriggerPlatform(platform.transform, newType);
            }
        }
        if (!isLast) {
            MSingleton<PlatformCylinders>.Instance.BornCylinder(platform.transform, 16);
        }
        return platform.transform;
    }
    /// <summary>
    /// Spawns four trigger platforms between the new platform and the one above it, and inserts
    /// them into currPlatforms just before the new platform. posY is 16 / 5 = 3.2, so they sit 3.2,
    /// 6.4, 9.6 and 12.8 above it. Each insert goes to the same index and pushes the earlier ones
    /// down, so the list ends up highest first: 12.8, 9.6, 6.4, 3.2, then the platform.
    /// </summary>
    void BornTriggerPlatform(Transform currPlatform, PlatformPath.CylinderHeightTypeNew type) {
        
        float posY = 0f;
        float totalHeight = 0f;
        float offsetY = 0f;
        // Index of the platform just added, read before any insert shifts it.
        int lastIndex = currPlatforms.Count - 1;
        float scaleUpX = 1.0f;
        float scaleUpY = 1f + 0.25f * 3;
        totalHeight = 16;
        posY = totalHeight / 5;
        for (int i = 0; i < GetTriggerPlatformCount(); i++) {
            offsetY = posY + posY * i;
            Vector3 pos = currPlatform.position + Vector3.up * offsetY;

            Transform item = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_TriggerPlatform, "Pool_Platform");
            // The parent is set with the parent setter and the position is then set in world
            // space, so the final position does not depend on the parent.
            item.parent = ____TriggerPlatformParent;
            // With scaleUpX at 1 this is a unit scale.
            item.localScale = Vector3.forward + Vector3.right + Vector3.up * scaleUpX;
            item.position = pos;
            currPlatforms.Insert(lastIndex, item.gameObject);
            MSingleton<PlatformCylinders>.Instance.BornCylinder(item, 16);
        }
    }
    /// <summary>
    /// Number of trigger platforms per story platform. GetProcess and the spawn cadence in
    /// _DestroyCurrPlatform both use this value plus one, so changing it changes both.
    /// </summary>
    public int GetTriggerPlatformCount() {
        return 4;
    }
    /// <summary>
    /// Adds four trigger platforms 3, 6, 9 and 12 above currplatform, each inserted at index, so
    /// they end up highest first just before it. Revive then inserts its new platform at the same
    /// index, above them.
    /// </summary>
    void BornReviveTriggerPlatform(Transform currplatform,int index) {
        offset = 3;
        for (int i = 0; i < GetTriggerPlatformCount(); i++) {
            float calY = offset + offset * i;
            Vector3 pos = currplatform.position + Vector3.up * calY;
            Transform item = MSingleton<PoolController>.Instance.SpawnItem(ConstantVar.ResourcePath_TriggerPlatform, "Pool_Platform");
            item.parent = ____TriggerPlatformParent;
            item.localScale = Vector3.one;
            item.position = pos;
            currPlatforms.Insert(index, item.gameObject);
            MSingleton<PlatformCylinders>.Instance.BornCylinder(item, 15);
        }
    }



    /// <summary>
    /// Breaks the current platform as an ordinary pass, with a combo of 0 and no shock.
    /// </summary>
    public void DestroySuccessPlatform() {
        DestroyCurrPlatform(0);
    }
    void DestroyCurrPlatform(int continuousCount) {
        _DestroyCurrPlatform(continuousCount,false);
    }

    void DestroyCurrPlatform_Showck(int continuousCount,bool isShock) {
        _DestroyCurrPlatform(continuousCount, isShock);
    }
    /// <summary>
    /// Handles passing the current platform. Endless mode recycles through the queue. Story mode
    /// breaks the entry at currPlatformIndex, either with the theme's break effect or with the
    /// exploding break, then advances the index and, once every five entries, builds one more
    /// platform at the bottom.
    /// </summary>
    void _DestroyCurrPlatform(int continuousCount, bool isShock= false) {
        

        if (GameController.CurrGameType == GameType.Endless) {
            UpdateBornPlatform(continuousCount);
            UpdateMusicNoteCylinder();
            
        } else {

            if (currPlatforms[currPlatformIndex].CompareTag("Success"))
            {

            }

            // With a theme break effect the platform goes straight back to the pool and an effect
            // is shown; three or more consecutive passes use the super version.
            if (MSingleton<ThemeManager>.Instance.IsShowBreakEffect) {
                DespawnDropEffect(currPlatforms[currPlatformIndex].transform);
                PoolManager.Pools["Pool_Platform"].Despawn(currPlatforms[currPlatformIndex].transform);

                if (continuousCount < 3) {
                    MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(currPlatforms[currPlatformIndex].transform);
                } else {
                    MSingleton<PlatformBreakEffect>.Instance.ShowSuperBreakEffect(currPlatforms[currPlatformIndex].transform);
                }
            } else {
                // A shock after three or more consecutive passes, or an accelerating ball, turns
                // the piano keys to the broken material, and a shock also runs BeShock. Otherwise
                // only the cut particle effect is shown.
                if ((continuousCount >= 3&&isShock) || MSingleton<Ball>.Instance.IsAcc) {
                    PlatformEntity pE = null;
                    if (platformTransEntityDic.ContainsKey(currPlatforms[currPlatformIndex].transform)) {
                        pE = platformTransEntityDic[currPlatforms[currPlatformIndex].transform];
                    } else {
                        if (currPlatforms[currPlatformIndex].GetComponent<PlatformEntity>()) {
                            pE = currPlatforms[currPlatformIndex].GetComponent<PlatformEntity>();
                        } else {
                            pE = currPlatforms[currPlatformIndex].AddComponent<PlatformEntity>();
                        }
                    }
                    pE.Init();
                    if (isShock) {
                        pE.BeShock();
                    }
                    for (int i = 0; i < pE.whiteKeyRendererList.Count; i++) {
                        pE.whiteKeyRendererList[i].material = pianoKeyBeBreakMat;
                    }
                    for (int i = 0; i < pE.redKeyRendererList.Count; i++) {
                        pE.redKeyRendererList[i].renderer.material = pianoKeyBeBreakMat;
                    }
                } else {
                    MSingleton<ParticleSystemController>.Instance.ShowCutEffect();
                }
                
                DestroyPlatformMethod(currPlatforms[currPlatformIndex].transform);
            }

            // The list entry is not removed; the index simply moves past it.
            currPlatformIndex++;
            if(!ABTest.IsFixedLevel()) {
                // currPlatformIndex % 5 + 1 equals 2 when the index is 1, 6, 11 and so on, one
                // step past each story platform. Each group of five passes therefore builds
                // exactly one new platform with its triggers, which keeps the window ahead the
                // same size.
                if (ABTest.IsUseNewStoryLogic() && currPlatformIndex % (GetTriggerPlatformCount() + 1) + 1 == 2) {
                    BornStoryItemNew(currStageStory, currBornIndex - 1);
                    currBornIndex++;
                } else if (!ABTest.IsUseNewStoryLogic() && currPlatformIndex % (GetTriggerPlatformCount() + 1) + 1 == 2) {
                    BornStoryItem(currStageStory, currBornIndex - 1);
                    currBornIndex++;
                }
            }
            
            // Trims the note-cylinder list against the new current platform.
            UpdateMusicNoteCylinder();
        }
        
    }

    IEnumerator DestroyBasketBallPlatform(Transform platformTrans) {
        BacketBallNet[] netScrArr = platformTrans.GetComponentsInChildren<BacketBallNet>();
        BacketBallNet passNet = null;
        float sqr = 1e9f;
        for (int i = 0; i < netScrArr.Length; i++) {
            Vector3 newPos = netScrArr[i].transform.FindChild("wang_01").position;
            newPos.y = 0;
            float tempSqr = Vector3.SqrMagnitude(MSingleton<Ball>.Instance.transform.position - newPos);
            if (tempSqr < sqr) {
                sqr = tempSqr;
                passNet = netScrArr[i];
            }
        }
        if (passNet != null) {
            passNet.PlayPassAnim();
        }
        yield return new WaitForSeconds(0.3f);
        DespawnDropEffect(platformTrans);
        PoolManager.Pools["Pool_Platform"].Despawn(platformTrans);

        MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(platformTrans);
    }
    //复活
    void Revive() {
        // Gives the ball a fresh platform 15 above the current one, after clearing the drop
        // effects on the current platform. In endless mode the new platform goes to the front of
        // the queue by rebuilding the queue, since Queue cannot add at its head.
        DespawnCurrPlatformDropEffect();
        GameObject tempPlatform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;

        tempPlatform.transform.SetParent(transform, false);
        tempPlatform.transform.rotation = Quaternion.Euler(Vector3.zero);
        tempPlatform.transform.localScale = Vector3.one;
        if(GameController.CurrGameType==GameType.Endless) {
            tempPlatform.transform.localPosition = platformsQueue.Peek().transform.localPosition + Vector3.up * 15;
            Queue<Transform> nPlatformQueue = new Queue<Transform>();
            nPlatformQueue.Enqueue(tempPlatform.transform);
            int tempCount = platformsQueue.Count;
            for (int i = 0; i < tempCount; i++) {
                nPlatformQueue.Enqueue(platformsQueue.Dequeue());
            }
            platformsQueue = nPlatformQueue;
        } else {
            // The trigger platforms are inserted at currPlatformIndex first, then the new platform
            // at the same index. The new platform becomes the current entry, so the ball passes
            // it, then the four triggers, then the old current platform.
            Transform currPlatform = currPlatforms[currPlatformIndex].transform;
            tempPlatform.transform.localPosition = currPlatform.localPosition + Vector3.up * 15;
            BornReviveTriggerPlatform(currPlatform, currPlatformIndex);
            MSingleton<PlatformCylinders>.Instance.BornCylinder(tempPlatform.transform, 15);
            currPlatforms.Insert(currPlatformIndex, tempPlatform);
            // The old current platform's own cylinder is rebuilt. If HitPlatform already
            // unregistered it, a new one is spawned; if it is still registered, it is hidden and
            // removed first, because Dictionary.Add would throw on the duplicate key. The music
            // box moves 4 above the new platform.
            if (isFixedHeightCylinderNew) {
                if (!platformCylinderDic.ContainsKey(currPlatform)) {
                    BornStoryFixedHeightCylinderNew(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
                    musicBoxTrans.localPosition = tempPlatform.transform.localPosition + Vector3.up * 4;
                } else {
                    NGUITools.SetActive(platformCylinderDic[currPlatform].gameObject, false);
                    platformCylinderDic.Remove(currPlatform);
                    BornStoryFixedHeightCylinderNew(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
                    musicBoxTrans.localPosition = tempPlatform.transform.localPosition + Vector3.up * 4;
                }
            }
        }
        
        TweenPosition tPos = tempPlatform.GetComponent<TweenPosition>();
        if (tPos != null) {
            tPos.StopAllCoroutines();
            tPos.enabled = false;
        }
        reviveCount++;
    }
    //获取当前柱子位置
    public static Vector3 GetCurrPlatformPos() {
        // Endless mode returns the queue head, and Queue.Peek throws on an empty queue. In story
        // mode an index past the list returns a point 9,999,999 units below the origin instead of
        // failing.
        if (GameController.CurrGameType == GameType.Endless) {
            return platformsQueue.Peek().position;
        } else {
            if (currPlatformIndex >= currPlatforms.Count) {
                return Vector3.down * 9999999f;
            }
            return currPlatforms[currPlatformIndex].transform.position;
        }
    }

    /// <summary>
    /// Catches platforms the ball has already dropped past. Starting at the current entry, it
    /// checks up to ten entries and calls Ball.PassPlatform for each one lying more than 0.5 above
    /// pos, stopping at the first that does not. For example, with pos.y at -7 and entries at -3.2,
    /// -6.4 and -9.6, the first two qualify (3.8 and 0.6 above) and the third ends the loop.
    /// </summary>
    public void CheckBeforeTrigger(Vector3 pos) {
        int tempIndex = currPlatformIndex;
        for (int i = 0; i < 10; tempIndex++,i++) {
            if (tempIndex < currPlatforms.Count) {
                if (currPlatforms[tempIndex].transform.position.y > pos.y + 0.5f) {
                    MSingleton<Ball>.Instance.PassPlatform();
                } else {
                    break;
                }
            } else {
                break;
            }
        }
        
    }

    /// <summary>
    /// Same lookup as GetCurrPlatformPos but returns the transform, and returns null in story mode
    /// once the index is past the end; endless mode peeks at the queue.
    /// </summary>
    public static Transform GetCurrPlatform() {
        if (GameController.CurrGameType == GameType.Endless) {
            return platformsQueue.Peek();
        } else {
            if (currPlatforms.Count <= currPlatformIndex) {
                return null;
            }
            return currPlatforms[currPlatformIndex].transform;
        }
    }

    //设置父节点
    private void SetParent(Transform trans) {
        if (trans.parent != transform) {
            trans.SetParent(transform, false);
        }
    }

    public void PlatformPlayAnimation() {
    }

    /// <summary>
    /// Starts the exploding break of a platform and schedules its return to the pool. The entity
    /// joins destroyingPlatformEntities first so that ClearPlatforms can undo a break cut short by
    /// a restart. The platform is detached with its world pose kept so it no longer follows the
    /// manager, its pieces are launched, and its colliders are turned off so the ball falls
    /// through.
    /// </summary>
    void DestroyPlatformMethod(Transform platform) {
        PlatformEntity platformEntity = null;
        if (platformTransEntityDic.ContainsKey(platform)) {
            platformEntity = platformTransEntityDic[platform];
        } else {
            if (platform.GetComponent<PlatformEntity>()) {
                platformEntity = platform.GetComponent<PlatformEntity>();
            } else {
                platformEntity = platform.gameObject.AddComponent<PlatformEntity>();
            }
        }
        platformEntity.Init();
        destroyingPlatformEntities.Add(platformEntity);
        for (int i = 0; i < platformEntity.pianoKeyArr.Length; i++) {
            platformEntity.pianoKeyArr[i].DestroyPlatform();
        }
        for (int i = 0; i < platformEntity.platformRotateList.Count; i++) {
            platformEntity.platformRotateList[i].StopRotate();
        }
        for (int i = 0; i < platformEntity.platformVerticalMoveList.Count; i++) {
            platformEntity.platformVerticalMoveList[i].StopMove();
        }
        MSingleton<PlatformCylinders>.Instance.StartDisappear(platformEntity.transform);
        platform.SetParent(null, true);
        ExplodePlatform(platformEntity);
        for (int i = 0; i < platformEntity.PlatformColliders.Count; i++) {
            platformEntity.PlatformColliders[i].enabled = false;
        }
        // Started by name, so Init's StopAllCoroutines cancels it; the entity is passed as the
        // coroutine's single argument.
        StartCoroutine("AfterDestroyPlatformMethod" ,platformEntity);
    }
     
    /// <summary>
    /// After 0.3 seconds, undoes everything the break changed. Pieces become kinematic and return
    /// to their stored local poses, colliders come back on, the platform is reparented under the
    /// manager, rotators and movers restart and key materials are reset, so the pooled instance is
    /// ready to spawn again. Removing the entity from destroyingPlatformEntities ends
    /// ClearPlatforms' responsibility for it.
    /// </summary>
    IEnumerator AfterDestroyPlatformMethod(PlatformEntity platformEntity) {
        yield return new WaitForSeconds(0.3f);
        platformEntity.SetDrop = false;
        for (int i = 0; i < platformEntity.platformFlyRigList.Count; i++) {
            platformEntity.platformFlyRigList[i].isKinematic = true;
        }
        for (int i = 0; i < platformEntity.platformPartTransforms.Count; i++) {
            platformEntity.platformPartTransforms[i].localPosition = platformEntity.platformPartOriPos[platformEntity.platformPartTransforms[i]];
            platformEntity.platformPartTransforms[i].localRotation = platformEntity.platformPartOriRot[platformEntity.platformPartTransforms[i]];
        }
        for (int i = 0; i < platformEntity.colliders.Length; i++) {
            platformEntity.colliders[i].enabled = true;
        }

        platformEntity.transform.parent = transform;
        for (int i = 0; i < platformEntity.platformRotateList.Count; i++) {
            platformEntity.platformRotateList[i].StartRotate();
        }
        for (int i = 0; i < platformEntity.platformVerticalMoveList.Count; i++) {
            platformEntity.platformVerticalMoveList[i].StartMove();
        }

        DespawnDropEffect(platformEntity.transform);
        PoolManager.Pools["Pool_Platform"].Despawn(platformEntity.transform);
        destroyingPlatformEntities.Remove(platformEntity);

        for (int j = 0; j < platformEntity.whiteKeyRendererList.Count; j++) {
            platformEntity.whiteKeyRendererList[j].renderer.material = pianoKeyOriMat;
        }
        for (int j = 0; j < platformEntity.redKeyRendererList.Count; j++) {
            platformEntity.redKeyRendererList[j].renderer.material = pianoKeyRedMat;
        }
        platformEntity.Reset();
        platformEntity.BeforeShock();
        MSingleton<DoMeshCut>.Instance.DespawnPlatform(platformEntity.transform);
        MSingleton<PlatformCylinders>.Instance.Despawn(platformEntity.transform);
    }

    IEnumerator DestroyPlatform(Transform platform) {
        PlatformEntity platformEntity = null;
        if (platformTransEntityDic.ContainsKey(currPlatforms[currPlatformIndex].transform)) {
            platformEntity = platformTransEntityDic[currPlatforms[currPlatformIndex].transform];
        } else {
            if (currPlatforms[currPlatformIndex].GetComponent<PlatformEntity>()) {
                platformEntity = currPlatforms[currPlatformIndex].GetComponent<PlatformEntity>();
            } else {
                platformEntity = currPlatforms[currPlatformIndex].AddComponent<PlatformEntity>();
            }
        }
        platformEntity.Init();
        destroyingPlatformEntities.Add(platformEntity);
        for (int i = 0; i < platformEntity.pianoKeyArr.Length; i++) {
            platformEntity.pianoKeyArr[i].DestroyPlatform();
        }
        for (int i = 0; i < platformEntity.platformRotateList.Count; i++) {
            platformEntity.platformRotateList[i].StopRotate();
        }
        for (int i = 0; i < platformEntity.platformVerticalMoveList.Count; i++) {
            platformEntity.platformVerticalMoveList[i].StopMove();
        }
        MSingleton<PlatformCylinders>.Instance.StartDisappear(platformEntity.transform);
        platform.SetParent(null, true);
        ExplodePlatform(platformEntity);
        for (int i = 0; i < platformEntity.PlatformColliders.Count; i++) {
            platformEntity.PlatformColliders[i].enabled = false;
        }
        yield return new WaitForSeconds(2);
        platformEntity.SetDrop = false;
        for (int i = 0; i < platformEntity.platformFlyRigList.Count; i++) {
            platformEntity.platformFlyRigList[i].isKinematic = true;
        }
        for (int i = 0; i < platformEntity.platformPartTransforms.Count; i++) {
            platformEntity.platformPartTransforms[i].localPosition = platformEntity.platformPartOriPos[platformEntity.platformPartTransforms[i]];
            platformEntity.platformPartTransforms[i].localRotation = platformEntity.platformPartOriRot[platformEntity.platformPartTransforms[i]];
        }
        for (int i = 0; i < platformEntity.colliders.Length; i++) {
            platformEntity.colliders[i].enabled = true;
        }
        platform.transform.parent = transform;
        for (int i = 0; i < platformEntity.platformRotateList.Count; i++) {
            platformEntity.platformRotateList[i].StartRotate();
        }
        for (int i = 0; i < platformEntity.platformVerticalMoveList.Count; i++) {
            platformEntity.platformVerticalMoveList[i].StopMove();
        }

        DespawnDropEffect(platform);
        PoolManager.Pools["Pool_Platform"].Despawn(platform);
        destroyingPlatformEntities.Remove(platformEntity);

        for (int j = 0; j < platformEntity.whiteKeyRendererList.Count; j++) {
            platformEntity.whiteKeyRendererList[j].renderer.material = pianoKeyOriMat;
        }
        for (int j = 0; j < platformEntity.redKeyRendererList.Count; j++) {
            platformEntity.redKeyRendererList[j].renderer.material = pianoKeyRedMat;
        }
        platformEntity.Reset();
        platformEntity.BeforeShock();
        MSingleton<DoMeshCut>.Instance.DespawnPlatform(platform);
        MSingleton<PlatformCylinders>.Instance.Despawn(platform);
    }
    /// <summary>
    /// Mesh cutting runs only when GameController.GetPhoneLevel is 1. Every platform gets SetDrop
    /// and a launch for each of its fly rigidbodies.
    /// </summary>
    void ExplodePlatform(PlatformEntity entity) {
        if(GameController.GetPhoneLevel == 1) {
            MSingleton<DoMeshCut>.Instance.Cut(entity);
        }
        entity.SetDrop = true;
        for (int i = 0; i < entity.platformFlyRigList.Count; i++) {
            Rigidbody rig = entity.platformFlyRigList[i];
            DoExplode(rig);

        }
    }

    /// <summary>
    /// Launches one piece sideways, up and forward. The side comes from the X sign of the vector
    /// from the piece's pivot to its mesh bounds centre, or from its forward axis when it has no
    /// MeshRenderer. For example, a piece whose centre lies toward positive X gets velocity (2, 1,
    /// 1) * 20 = (40, 20, 20), plus a random spin of up to 1 radian per second on each axis.
    /// </summary>
    public void DoExplode(Rigidbody rig) {
        Vector3 shootVector = rig.transform.forward.normalized;
        if (rig.GetComponent<MeshRenderer>()) {
            shootVector = (rig.GetComponent<MeshRenderer>().bounds.center - rig.transform.position).normalized;
        }
        Vector3 dir = (shootVector.x > 0) ? Vector3.right : Vector3.left;
        rig.isKinematic = false;
        rig.velocity = (Vector3.up + dir * 2 + Vector3.forward) * 20f;
        float rotRange = 1f;
        rig.angularVelocity = new Vector3(UnityEngine.Random.Range(-rotRange, rotRange), UnityEngine.Random.Range(-rotRange, rotRange), UnityEngine.Random.Range(-rotRange, rotRange));
    }
    //爆炸
    public void DoExplode1(Rigidbody rig) {
        rig.isKinematic = false;
        rig.velocity = Vector3.zero;
        Vector3 shootVector = rig.transform.forward.normalized;
        if (rig.GetComponent<MeshRenderer>()) {
            shootVector = (rig.GetComponent<MeshRenderer>().bounds.center - rig.transform.position).normalized;
        }
        float angleBack = Vector3.Angle(Vector3.back, shootVector);
        Vector3 upV = Vector3.up * 1.5f;
        if (angleBack < 50) {
            upV.y += 2f;
            upV.x = shootVector.x * 9;
        }
        shootVector.x *= 2f;
        rig.AddForce((shootVector + upV) * 15, ForceMode.Impulse);
        Vector3 speed = new Vector3(UnityEngine.Random.Range(-1.0F, 1.0F), UnityEngine.Random.Range(-1.0F, 1.0F), UnityEngine.Random.Range(-1.0F, 1.0F)) * 100;
        rig.AddTorque(speed);
    }



    /// <summary>
    /// Endless stage currently supplying platforms; it starts at 1 and advances each time a stage's
    /// count is used up.
    /// </summary>
    int currEndlessLevel = 1;

    /// <summary>
    /// Builds the first platform plus preLoadPlatformCount endless platforms from stage 1. The
    /// clamp writes back into the public field, so a smaller value carries over into later runs.
    /// </summary>
    void InitEndlessPlatform() {
        currEndlessLevel = 1;
        StageEndless stageEndless = DataManager.GetStageEndlessByID(currEndlessLevel);
        preLoadPlatformCount = Mathf.Min(preLoadPlatformCount, stageEndless.count);
        for (int index = -1; index < preLoadPlatformCount; index++) {
            BornEndlessItem(stageEndless, index);
        }
        // Records how many of the stage's platforms exist, so UpdateBornPlatform continues with
        // the next index.
        endlessPlatformsAmount = preLoadPlatformCount;
        passLevelCount = 0;
    }

    /// <summary>
    /// Platforms passed in endless mode; GetProcess divides this by 30.
    /// </summary>
    int passLevelCount = 0;
    int endlessPlatformsAmount = 0;
    public int preLoadPlatformCount = 10;
    public int preLoadCylindersCount = 3;
    /// <summary>
    /// How far above the current platform the top cylinder must be before it is moved to the
    /// bottom.
    /// </summary>
    public float cyclindersUpdateHeight = 93f;
    public Vector3 firstCyclinderPos = Vector3.up * 18;
    /// <summary>
    /// Endless-mode cylinders, top first.
    /// </summary>
    Queue<Transform> cylindersQueue = new Queue<Transform>();
    /// <summary>
    /// Stacks preLoadCylindersCount cylinders downward from firstCyclinderPos, one segment apart.
    /// UpdateBornCylinderPlatform later moves the top one to the bottom, so the stack keeps that
    /// many segments.
    /// </summary>
    void InitEndlessCylinders() {
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder) {
            return;
        }
        if (MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
            return;
        }
        musicNoteRotateCylinders.Clear(); 
        Vector3 pos = GetCurrPlatformPos();
        for (int i = 0; i < preLoadCylindersCount; i++) {
            Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            cylinder.parent = cylindersParent;
            cylinder.localRotation = Quaternion.Euler(Vector3.zero);
            cylinder.localScale = Vector3.one;
            cylinder.localPosition = firstCyclinderPos + Vector3.down * cylinderHeight * i;
            cylindersQueue.Enqueue(cylinder);
            if (pos.y - cylinder.position.y > 15f) {
                musicNoteRotateCylinders.Add(cylinder);
            }
        }
    }
    /// <summary>
    /// Fixed-height themes put one cylinder at each endless platform's position into
    /// cylindersQueue, so it is recycled with the others.
    /// </summary>
    void InitEndlessFixedHeightCylinders(Vector3 pos, PlatformPath.CylinderHeightType type) {
        if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
            return;
        }
        string path = PlatformPath.GetCylinderPath(type);
        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(path, "Pool_Platform");
        cylinder.SetParent(cylindersParent, false);
        cylinder.localRotation = Quaternion.Euler(Vector3.zero);
        cylinder.localScale = Vector3.one;
        cylinder.position = pos;
        cylindersQueue.Enqueue(cylinder);
    }
    /// <summary>
    /// Endless counterpart of a story pass. It recycles the top cylinder when that cylinder is far
    /// enough above, removes the head platform and builds one new platform at the bottom, so the
    /// queue length stays constant.
    /// </summary>
    void UpdateBornPlatform(int continuousCount) {
        // Compares the top cylinder with the head platform before it is dequeued; with the default
        // 93, a cylinder 93 or more units above the current platform is recycled.
        if (cylindersQueue.Count > 0 && cylindersQueue.Peek().position.y - platformsQueue.Peek().position.y >= cyclindersUpdateHeight) {
            UpdateBornCylinderPlatform();
        }
        passLevelCount++;
        Transform platform = platformsQueue.Dequeue();
        if (MSingleton<ThemeManager>.Instance.IsShowBreakEffect) {
            DespawnDropEffect(platform);
            PoolManager.Pools["Pool_Platform"].Despawn(platform);

            if (continuousCount < 3) {
                MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(platform);
            } else {
                MSingleton<PlatformBreakEffect>.Instance.ShowSuperBreakEffect(platform);
            }
        } else {
            DestroyPlatformMethod(platform);
        }

        // Counts through the current stage. Past its count it wraps to 1 and moves to the next
        // stage, capped at the last one. For example, with count 10 and 10 preloaded, the first
        // pass makes 11, which wraps to 1 in stage 2, so the new platform is stage 2 index 0.
        endlessPlatformsAmount++;
        if (endlessPlatformsAmount > DataManager.GetStageEndlessByID(currEndlessLevel).count) {
            endlessPlatformsAmount = 1;
            currEndlessLevel = Mathf.Min(currEndlessLevel + 1, DataManager.GetStageEndlessCount());
        }

        BornEndlessItem(DataManager.GetStageEndlessByID(currEndlessLevel), endlessPlatformsAmount - 1);
    }

    /// <summary>
    /// Despawns the top cylinder and, unless the theme uses fixed-height cylinders, spawns one
    /// preLoadCylindersCount segments below where it was, just under the current bottom. For
    /// example, with three segments at 18, -107.6 and -233.2 and height 125.6, the one at 18 is
    /// replaced at 18 - 376.8 = -358.8.
    /// </summary>
    void UpdateBornCylinderPlatform() {
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder) {
            return;
        }
        Transform temp = cylindersQueue.Dequeue();
        Vector3 pos = temp.localPosition;
        PoolManager.Pools["Pool_Platform"].Despawn(temp);



        if(MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder) {
            return;
        }


        Transform cylinder = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
        cylinder.SetParent(cylindersParent, false);
        cylinder.localRotation = Quaternion.Euler(Vector3.zero);
        cylinder.localScale = Vector3.one;
        cylinder.localPosition = pos + Vector3.down * cylinderHeight * preLoadCylindersCount;
        cylindersQueue.Enqueue(cylinder);
        if (GetCurrPlatformPos().y - cylinder.position.y> 15f) {
            musicNoteRotateCylinders.Add(cylinder);
        }
    }

    /// <summary>
    /// Builds one endless platform by tier, like the story builder but from StageEndless values
    /// with per-tier height steps. It enqueues the platform instead of adding it to currPlatforms,
    /// and it spawns no trigger platforms.
    /// </summary>
    void BornEndlessItem(StageEndless stageEndless, int index) {
        Transform platform = null;
        PlatformPath.CylinderHeightType type = PlatformPath.CylinderHeightType.height15;

        if (index == -1) {
            type = PlatformPath.CylinderHeightType.height18;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform");
            platform.SetParent(transform, false);
            platform.localPosition = Vector3.zero;
            platform.localRotation = Quaternion.Euler(Vector3.zero);
            platform.localScale = Vector3.one;
        } else if (index < stageEndless.startCount) {
            type = PlatformPath.CylinderHeightType.height15;
            currentYOffset -= stageEndless.startHeight;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform");
            platform.SetParent(transform, false);
            platform.localPosition = Vector3.up * currentYOffset;
            platform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageEndless.startAngleMin, stageEndless.startAngleMax);
        } else if (index < stageEndless.startCount + stageEndless.easyCount) {
            type = PlatformPath.CylinderHeightType.height15;
            currentYOffset -= stageEndless.easyHeight;
            platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform");
            platform.SetParent(transform, false);
            platform.localPosition = Vector3.up * currentYOffset;
            platform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platform.localScale = Vector3.one;
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageEndless.easyAngleMin, stageEndless.easyAngleMax);
        } else {
            // Past the start and easy tiers the tier is rolled. A roll from start + easy up to
            // count that lands below start + easy + middle gives middle; otherwise a second,
            // independent roll decides between hard and very hard. For example, start 2, easy 3,
            // middle 8 and count 20 roll from 5 upward and pick middle below 13.
            if (UnityEngine.Random.Range(stageEndless.startCount + stageEndless.easyCount, stageEndless.count) < stageEndless.startCount + stageEndless.easyCount + stageEndless.middleCount) {
                type = PlatformPath.CylinderHeightType.height16;
                currentYOffset -= stageEndless.middleHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform");
                platform.SetParent(transform, false);
                platform.localPosition = Vector3.up * currentYOffset;
                platform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.localScale = Vector3.one;
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageEndless.middleAngleMin, stageEndless.middleAngleMax);
            } else if (UnityEngine.Random.Range(stageEndless.startCount + stageEndless.easyCount, stageEndless.count) < stageEndless.startCount + stageEndless.easyCount + stageEndless.middleCount + stageEndless.hardCount) {
                type = PlatformPath.CylinderHeightType.height17;
                currentYOffset -= stageEndless.hardHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform");
                platform.SetParent(transform, false);
                platform.localPosition = Vector3.up * currentYOffset;
                platform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.localScale = Vector3.one;
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageEndless.hardAngleMin, stageEndless.hardAngleMax);
            } else {
                type = PlatformPath.CylinderHeightType.height18;
                currentYOffset -= stageEndless.veryHardHeight;
                platform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform");
                platform.SetParent(transform, false);
                platform.localPosition = Vector3.up * currentYOffset;
                platform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                platform.localScale = Vector3.one;
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 6)) * UnityEngine.Random.Range(stageEndless.hardAngleMin, stageEndless.hardAngleMax);
            }
        }

        TweenPosition tPos = platform.GetComponent<TweenPosition>();
        if (tPos != null) {
            tPos.StopAllCoroutines();
            tPos.enabled = false;
        }

        // Enqueued at the tail, so the queue stays in descent order.
        platformsQueue.Enqueue(platform);
        InitEndlessFixedHeightCylinders(platform.position, type);
    }

    /// <summary>
    /// Drop effects spawned while each platform was current, keyed by platform and despawned
    /// together with it.
    /// </summary>
    Dictionary<Transform,List<Transform>> platfromDropDic = new Dictionary<Transform,List<Transform>>(); 
    /// <summary>
    /// CylinderEntity instances with a fade in progress, so ClearCylinders can restore them if the
    /// fade is stopped.
    /// </summary>
    List<CylinderEntity> ceList = new List<CylinderEntity>();
    /// <summary>
    /// Registers an effect under the current platform, skipping duplicates, and tells that
    /// platform's PlatformEntity it was hit, using the cache first and GetComponent otherwise.
    /// </summary>
    public void SpawnDropEffect(Transform dropEffectTrans) {
        Transform platformTrans = GetCurrPlatform();
        if (!platfromDropDic.ContainsKey(platformTrans)) {
            platfromDropDic.Add(platformTrans, new List<Transform>());
        }
        if (!platfromDropDic[platformTrans].Contains(dropEffectTrans)) {
            platfromDropDic[platformTrans].Add(dropEffectTrans);
        }
        if (platformTransEntityDic.ContainsKey(platformTrans)) {
            platformTransEntityDic[platformTrans].BeHit();
        } else if (platformTrans.GetComponent<PlatformEntity>() != null) {
            platformTrans.GetComponent<PlatformEntity>().BeHit();
        }
    }
    IEnumerator DespawnDropEffectCor(Transform dropEffectTrans) {
        Debug.Log(" start " + dropEffectTrans.name + " "+Time.time);
        yield return new WaitForSeconds(12f);
        Debug.Log(" end " + dropEffectTrans.name + " " + Time.time);
        Transform platformTrans = GetCurrPlatform();
        if (platformTrans != null && platfromDropDic.ContainsKey(platformTrans) && platfromDropDic[platformTrans].Contains(dropEffectTrans)) {
            PoolManager.Pools["Pool_Particle"].Despawn(dropEffectTrans, true);
            platfromDropDic[platformTrans].Remove(dropEffectTrans);
        }
    }
    /// <summary>
    /// Despawns the effect only if it is registered under the current platform; effects tied to
    /// earlier platforms are left to DespawnDropEffect.
    /// </summary>
    public void DespawnSingleDropEffect(Transform dropEffectTrans) {
        Transform platformTrans = GetCurrPlatform();
        if (platformTrans != null && platfromDropDic.ContainsKey(platformTrans) && platfromDropDic[platformTrans].Contains(dropEffectTrans)) {
            PoolManager.Pools["Pool_Particle"].Despawn(dropEffectTrans, true);
            platfromDropDic[platformTrans].Remove(dropEffectTrans);
            
        }
    }
    /// <summary>
    /// Despawns every effect registered for the platform, walking from the end of the list and
    /// skipping null references, then drops the key. Called before a platform goes back to the
    /// pool.
    /// </summary>
    void DespawnDropEffect(Transform platformTrans) {
        if (platfromDropDic.ContainsKey(platformTrans)) {
            if(platfromDropDic[platformTrans].Count>0) {
                for (int i = platfromDropDic[platformTrans].Count - 1; i >= 0; i--) {
                    Transform dropEffect = platfromDropDic[platformTrans][i];
                    if (dropEffect != null) {
                        PoolManager.Pools["Pool_Particle"].Despawn(dropEffect, true);
                    }
                }
            }
            platfromDropDic.Remove(platformTrans);
        }
    }

    public void DespawnCurrPlatformDropEffect() {
        Transform platformTrans = GetCurrPlatform();
        DespawnDropEffect(platformTrans);
    }

    /// <summary>
    /// Returns the highest cylinder lying more than 15 units below the current platform. If the
    /// first entry qualifies, it is returned. Otherwise entries from the second onward are scanned,
    /// and those passed over are removed from the list. Returns null if none qualifies, and needs a
    /// non-empty list. For example, with the platform at -32, a first entry at -40 (8 below) and a
    /// second at -52 (20 below), the second is returned.
    /// </summary>
    public Transform GetNoteParentCylinder() {
        Vector3 pos = GetCurrPlatform().position;
        if (pos.y - musicNoteRotateCylinders[0].position.y > 15f) {
            return musicNoteRotateCylinders[0];
        } else {
            Transform noteCylinder = null;
            List<Transform> destroyList = new List<Transform>();
            for (int i = 1; i < musicNoteRotateCylinders.Count; i++) {
                if (pos.y - musicNoteRotateCylinders[i].position.y > 15f) {
                    noteCylinder = musicNoteRotateCylinders[i];
                    break;
                } else {
                    destroyList.Add(musicNoteRotateCylinders[i]);
                }
            }
            for (int i = 0; i < destroyList.Count; i++) {
                musicNoteRotateCylinders.Remove(destroyList[i]);
            }
            return noteCylinder;
        }
    }

    /// <summary>
    /// Removes leading entries that are no longer more than 15 below the current platform, stopping
    /// at the first that is; this relies on the top-to-bottom order. Does nothing once there is no
    /// current platform.
    /// </summary>
    private void UpdateMusicNoteCylinder() {
        Transform cTrans = GetCurrPlatform();
        if (cTrans == null) {
            return;
        }
        Vector3 pos = GetCurrPlatform().position;
        List<Transform> destroyList = new List<Transform>();
        for (int i = 0; i < musicNoteRotateCylinders.Count; i++) {
            if (pos.y - musicNoteRotateCylinders[i].position.y <= 15f) {
                destroyList.Add(musicNoteRotateCylinders[i]);
            } else {
                break;
            }
        }
        for (int i = 0; i < destroyList.Count; i++) {
            musicNoteRotateCylinders.Remove(destroyList[i]);
        }
    }

    /// <summary>
    /// Fades the current platform's registered cylinder and, by default, shows the music box on
    /// that platform.
    /// </summary>
    public void HitPlatform(bool isShowPiano=true) {
        MoveAwayCylinder(GetCurrPlatform(), isShowPiano);
    }

    /// <summary>
    /// Unregisters before fading, so a second hit or a Revive finds no cylinder for this platform.
    /// The music box moves 4 above the platform, matching the cylinder offset, and its animator
    /// object is toggled off and on to restart it.
    /// </summary>
    void MoveAwayCylinder(Transform platformTrans,bool isShowPiano=true) {
        if (!platformCylinderDic.ContainsKey(platformTrans)) {
            return;
        }
        Transform cylinderTrans = platformCylinderDic[platformTrans];
        platformCylinderDic.Remove(platformTrans);
        
        
        if(isShowPiano) {
            musicBoxTrans.position = platformTrans.position + Vector3.up * 4;
            musicBoxAnim.gameObject.SetActive(false);
            musicBoxAnim.gameObject.SetActive(true);
        }
        // Started by name so Init's StopAllCoroutines can end it; ClearCylinders then restores the
        // entity through ceList.
        StartCoroutine( "CylinderFadeAway", cylinderTrans);
    }
    IEnumerator CylinderFlyAway(Transform cylinderTrans) {
        float time = 0f;
        float speed = 0;
        Transform oriTrans = cylinderTrans.parent;
        cylinderTrans.parent = null;
        while (time < 1.5f) {
            time += Time.deltaTime;
            speed += Time.deltaTime * -130;
            Vector3 forward = -cylinderTrans.forward * Time.deltaTime * 45;
            speed += Time.deltaTime * -130;
            cylinderTrans.position += new Vector3(forward.x, speed * Time.deltaTime, forward.z);
            cylinderTrans.Rotate(-180 * Time.deltaTime * Vector3.right);
            yield return null;
        }
        NGUITools.SetActive(cylinderTrans.gameObject, false);
        cylinderTrans.parent = oriTrans;
    }
    /// <summary>
    /// Fades the cylinder and its stave over at most 1.5 seconds through the alpha of their _Color,
    /// then hides the object and restores the entity with BeOri so it can be reused.
    /// </summary>
    IEnumerator CylinderFadeAway(Transform cylinderTrans) {
        CylinderEntity ce = cylinderTrans.GetComponent<CylinderEntity>();
        // Listed before the fade starts, so an interrupted fade can still be undone by
        // ClearCylinders.
        ceList.Add(ce);
        float time = 0f;
        float alpha = 1f;
        // The colors are read once; only their alpha changes from frame to frame.
        Color oriCylinderColor = ce.cylinderRenderer.material.GetColor("_Color");
        Color oriStaveColor = ce.staveRenderer.material.GetColor("_Color");
        while (time < 1.5f && alpha > 0.01f) {
            time += Time.deltaTime;
            // Each frame moves alpha toward 0 by the fraction time / 1.5, so the fade speeds up.
            // At 60 frames per second the first frame gives about 0.989, and later frames shrink
            // it faster; the loop also ends once alpha falls to 0.01.
            alpha = Mathf.Lerp(alpha, 0, time / 1.5f);
            
            oriCylinderColor.a = alpha;
            oriStaveColor.a = alpha;
            ce.cylinderRenderer.material.SetColor("_Color", oriCylinderColor);
            ce.staveRenderer.material.SetColor("_Color", oriStaveColor);
            yield return null;
        }
        NGUITools.SetActive(cylinderTrans.gameObject, false);
        ce.BeOri();
        ceList.Remove(ce);
    }
}
