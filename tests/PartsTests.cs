// The parts outside the example's scene, in-process on the engine stand-in.
// Each test starts from Host.Reset with a fresh PlayerPrefs file, no Messenger listeners and no pools;
// the mesh cut, the other themes and the tower's rules that need changed data run in the example's
// scene built in-process (the example has no switch for them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PartsTests
{
	/// <summary>
	/// Advances the engine in fixed frames of 1/30 s until the given time is covered, so Run(0.1f)
	/// steps three frames and Run(1f / 30) steps one; zero or negative time steps none.
	/// </summary>
	static void Run(float seconds)
	{
		// The 0.0001 slack absorbs float drift. After three additions t is only about 0.1, which
		// could fall just under 0.1 and add a fourth frame without it.
		for (float t = 0; t < seconds - 0.0001f; t += 1f / 30)
			Host.Step(1f / 30);
	}

	/// <summary>
	/// The active state is set before the component is added. With active false, a test can fill
	/// the component's fields before switching the object on, as the theme test does.
	/// </summary>
	static T Add<T>(string name, bool active = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Builds a unit cube as eight shared corners and twelve triangles, two per face. Each call
	/// makes a new Mesh, so no two parts share one.
	/// </summary>
	static Mesh CubeMesh()
	{
		Mesh m = new Mesh();
		Vector3[] v = new Vector3[8];
		// Bits 0, 1 and 2 of the index choose x, y and z, each ±0.5. For example, i = 5 (binary
		// 101) gives (0.5, -0.5, 0.5).
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
		m.vertices = v;
		m.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		return m;
	}

	// A part: a unit cube mesh centred on the object.
	static GameObject Cube(string name, Transform parent, Vector3 localPos, float yaw = 0)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false, the local position and rotation set next are taken
		// relative to the parent. A null parent leaves the cube at the root, in world space.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPos;
		go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		go.AddComponent<MeshFilter>().sharedMesh = CubeMesh();
		go.AddComponent<MeshRenderer>();
		return go;
	}

	/// <summary>
	/// Requires exactly count children, each with a non-empty mesh and a non-kinematic Rigidbody
	/// that is already moving. A piece missing either component fails through a null reference
	/// rather than an assertion.
	/// </summary>
	static void AssertPieces(Transform parent, int count)
	{
		Assert.Equal(count, parent.childCount);
		foreach (Transform piece in parent)
		{
			Assert.True(piece.GetComponent<MeshFilter>().sharedMesh.vertexCount > 0);
			Rigidbody rig = piece.GetComponent<Rigidbody>();
			Assert.False(rig.isKinematic);
			Assert.NotEqual(Vector3.zero, rig.velocity);
		}
	}

	[Fact]
	public void LanguageSelectionListsTheLanguagesAndKeepsThePick()
	{
		Play.Reset(Play.NewPrefs());
		GameObject go = new GameObject("Language");
		UIPopupList list = go.AddComponent<UIPopupList>();
		go.AddComponent<LanguageSelection>();
		// Three frames, so the selection's start-up code has filled the list before it is read.
		Run(0.1f);
		Assert.Equal(new[] { "English", "French", "German" }, list.items);
		Assert.Equal("English", list.value);
		list.value = "French";
		Assert.Equal("French", Localization.language);
		// Host.Reset destroys the scene but keeps the PlayerPrefs file. The pick must therefore
		// come back from the saved "Language" key, and a new selection must start from it.
		Host.Reset();
		Assert.Equal("French", PlayerPrefs.GetString("Language"));
		list = new GameObject("Again").AddComponent<UIPopupList>();
		list.gameObject.AddComponent<LanguageSelection>();
		Assert.Equal("French", list.value);
	}

	[Fact]
	public void ButtonActivateSetsItsTargetOnClick()
	{
		Play.Reset(Play.NewPrefs());
		UIButtonActivate button = Add<UIButtonActivate>("Button");
		button.target = new GameObject("Target");
		button.target.SetActive(false);
		// SendMessage stands in for a click. Each click sets the target's active state to the
		// button's state field, which starts as true here.
		button.gameObject.SendMessage("OnClick");
		Assert.True(button.target.activeSelf);
		button.state = false;
		button.gameObject.SendMessage("OnClick");
		Assert.False(button.target.activeSelf);
	}

	/// <summary>
	/// Showing sets the sprite's alpha to a fixed value, and hiding sets it to zero.
	/// </summary>
	[Fact]
	public void BlackMaskShowsItsSpriteAndHidesIt()
	{
		Play.Reset(Play.NewPrefs());
		UIFrame.BlackMask mask = Add<UIFrame.BlackMask>("BlackMask");
		mask.uiSprite = Add<UISprite>("Sprite");
		mask.ShowBlackMask();
		Assert.Equal(0.1764706f, mask.uiSprite.alpha);
		mask.HideBlackMask();
		Assert.Equal(0f, mask.uiSprite.alpha);
	}

	/// <summary>
	/// The expected sizes keep the screen's ratio. In landscape, 480 high gives 480 × 1280 / 720 =
	/// 853.3, stored as 853. In portrait, 800 high gives 800 × 720 / 1280 = 450.
	/// </summary>
	[Theory]
	[InlineData(true, 1280, 720, 100, 853, 480)]
	[InlineData(false, 720, 1280, 100, 450, 800)]
	[InlineData(false, 720, 1280, 450, 450, 100)] // already that wide: left alone
	public void WidgetControlSizesToTheScreenAspect(bool landscape, int sw, int sh, int startWidth, int width, int height)
	{
		Play.Reset(Play.NewPrefs());
		Host.SetScreenSize(sw, sh);
		GameObject go = new GameObject("Widget");
		// The object stays inactive until the widget, its start width and the control are all in
		// place. The control then reacts on activation with that start width.
		go.SetActive(false);
		UIWidget widget = go.AddComponent<UIWidget>();
		widget.width = startWidth;
		go.AddComponent(landscape ? typeof(UIWidgetControlLandscape) : typeof(UIWidgetControlPortrait));
		go.SetActive(true);
		Assert.Equal(width, widget.width);
		Assert.Equal(height, widget.height);
	}

	/// <summary>
	/// Builds the example's scene in this process, reached by reflection on the type "Scene" in the
	/// Example assembly. Its static Roots and Screens lists are emptied first so that objects left
	/// from an earlier test are not built on. Then three frames let the scene start up.
	/// </summary>
	static void BuildScene()
	{
		Type scene = Type.GetType("Scene, Example");
		((IList)scene.GetField("Roots").GetValue(null)).Clear();
		((IList)scene.GetField("Screens").GetValue(null)).Clear();
		// Build is static, hence the null target and the null argument list.
		scene.GetMethod("Build").Invoke(null, null);
		Run(0.1f);
	}

	[Fact]
	public void MeshCutBreaksThePartUnderTheRayOnAGoodPhone()
	{
		Play.Reset(Play.NewPrefs());
		BuildScene();
		// The game rates the phone by its memory; every machine here has over 2 GB: a good phone.
		Assert.Equal(1, GameController.GetPhoneLevel);
		// The example's theme shows break effects instead; this theme breaks platforms apart.
		ThemeManager theme = MSingleton<ThemeManager>.Instance;
		// The theme reads its data when it wakes. Sending Awake again makes it apply the changed
		// flag.
		theme.tenmeData[0].isShowBreakEffect = false;
		theme.gameObject.SendMessage("Awake");
		Transform platform = PlatformManager.GetCurrPlatform();
		Transform part = platform.Find("Normal"); // the start platform's one part, along -z
		part.GetComponent<MeshFilter>().sharedMesh = CubeMesh();
		// The ball is set 2 units under the current platform, and one frame lets the game see it.
		MSingleton<Ball>.Instance.transform.position = platform.position + Vector3.down * 2;
		Run(1f / 30);

		Transform pieces = MSingleton<DoMeshCut>.Instance.piecesParent;
		AssertPieces(pieces, 2);
		Assert.False(part.gameObject.activeSelf);
		// After half a second the cut part is shown again. Its two pieces stay under the parent
		// but inactive, until the start-game message clears them.
		Run(0.5f);
		Assert.True(part.gameObject.activeSelf);
		Assert.Equal(2, pieces.childCount);
		foreach (Transform piece in pieces) Assert.False(piece.gameObject.activeSelf);
		Messenger.Broadcast("Messenger_StartGame");
		Run(1f / 30);
		Assert.Equal(0, pieces.childCount);
	}

	[Fact]
	public void MeshCutPicksTriggerPartsByYawAndIgnoresMissesAndRepeats()
	{
		Play.Reset(Play.NewPrefs());
		new GameObject("Tower").AddComponent<PlatformManager>();
		DoMeshCut cut = Add<DoMeshCut>("DoMeshCut");
		Host.FillPlaceholders(cut.gameObject);
		GameObject trigger = new GameObject("Trigger");
		// Both parts sit at the trigger's origin and differ only in yaw, 200° and 60°. The test
		// expects the 60° one to be cut and the 200° one to be left whole.
		GameObject far = Cube("Far", trigger.transform, Vector3.zero, 200), near = Cube("Near", trigger.transform, Vector3.zero, 60);
		PlatformEntity pe = trigger.AddComponent<PlatformEntity>();
		pe.isTriggerPlatform = true;
		// A trigger platform is cut by picking a part by its yaw, with no collider or ray
		// involved.
		cut.Cut(pe);
		AssertPieces(cut.piecesParent, 2);
		Assert.False(near.activeSelf);
		Assert.True(far.activeSelf);
		// A second cut of the same platform adds no pieces. DespawnPlatform then shows the hidden
		// part again.
		cut.Cut(pe); // cut already: nothing more
		Assert.Equal(2, cut.piecesParent.childCount);
		cut.DespawnPlatform(trigger.transform);
		Assert.True(near.activeSelf);

		// Not a trigger platform: the ray along -z meets only parts on the "platform" layer.
		GameObject platform = new GameObject("Platform");
		platform.transform.position = Vector3.up * 20;
		// The platform sits 20 units up with one part at z = +3 and one at z = -3. Only the front
		// part is on the "platform" layer at first.
		GameObject front = Cube("Front", platform.transform, new Vector3(0, 0, 3)), back = Cube("Back", platform.transform, new Vector3(0, 0, -3));
		front.AddComponent<MeshCollider>();
		back.AddComponent<MeshCollider>();
		front.layer = LayerMask.NameToLayer("platform");
		PlatformEntity entity = platform.AddComponent<PlatformEntity>();
		// The front part is on the layer but lies away from the ray along -z, and the back part is
		// in the ray's path but on the default layer. So this cut adds no pieces and the count
		// stays at 2.
		cut.Cut(entity);
		Assert.Equal(2, cut.piecesParent.childCount);
		back.layer = front.layer;
		// Once the back part is on the layer the ray meets it. Two more pieces come, for 4 in all,
		// and only the back part is hidden.
		cut.Cut(entity);
		Assert.Equal(4, cut.piecesParent.childCount);
		Assert.False(back.activeSelf);
		Assert.True(front.activeSelf);
	}

	[Fact]
	public void CutTestCutsWhatItsRayMeets()
	{
		Play.Reset(Play.NewPrefs());
		new GameObject("Tower").AddComponent<PlatformManager>();
		Add<DoMeshCut>("DoMeshCut");
		// The box is centred 100 units up and 5 along z, with a collider the cut test's ray can
		// hit.
		GameObject box = Cube("Box", null, new Vector3(0, 100, 5));
		box.AddComponent<BoxCollider>();
		CutTest test = Add<CutTest>("CutTest");
		Run(0.2f);
		Assert.False(box.activeSelf);
		AssertPieces(test.transform, 2);
		// Five seconds later the CutTest object has been destroyed, so it compares equal to null.
		Run(5f);
		Assert.True(test == null);
	}

	/// <summary>
	/// The expected values are rows of the example's CSV tables as read through DataManager and
	/// ReadConfigTable.
	/// </summary>
	[Fact]
	public void TablesReadAsInTheCsv()
	{
		Play.Reset(Play.NewPrefs());
		StageStory story = DataManager.GetStageStoryByID(1);
		Assert.Equal(new object[] { "First Steps", 3, 15f, 20f, 5, "Mind the red keys" }, new object[] { story.name, story.startCount, story.startHeight, story.startAngleMax, story.count, story.chat03 });
		Assert.Equal("Coda", DataManager.GetStageStoryNewByID(5).name);
		Assert.Equal(17, DataManager.GetStageEndlessByID(3).count);
		Assert.Equal(new[] { 5, 5, 3, 5 }, new[] { DataManager.GetStageStoryCount(), DataManager.GetStageStoryNewCount(), DataManager.GetStageEndlessCount(), DataManager.GetBallSkinDataDict().Count });
		// Each level's platform count is within its plain groups (BornStoryItemNew) and its full groups (BornStoryItem).
		for (int id = 1; id <= 5; id++)
			foreach (StageStory s in new[] { DataManager.GetStageStoryByID(id), DataManager.GetStageStoryNewByID(id) })
			{
				// A level's platform count may not exceed the sum of its group counts. This holds
				// both for the plain fields and for the Get methods, which add a very hard group.
				Assert.InRange(s.count, 0, s.startCount + s.easyCount + s.middleCount + s.hardCount);
				Assert.InRange(s.count, 0, s.GetStartCount() + s.GetEasyCount() + s.GetMiddleCount() + s.GetHardCount() + s.GetVeryHardCount());
			}
		// Ids outside a table give null from these lookups, where the music lookup at 627 throws
		// KeyNotFoundException instead.
		Assert.Null(DataManager.GetStageStoryByID(6));
		Assert.Null(DataManager.GetStageStoryNewByID(0));
		Assert.Null(DataManager.GetStageEndlessByID(4));
		Assert.Null(DataManager.GetBallSkinByID(6));
		Assert.Equal(new[] { 3, 3, 4, 5, 5, 4, 3, 2, 1, 1, 2, 3, 3, 2, 2 }, DataManager.GetMusicNotesByID(2));
		Assert.Equal("London Bridge", DataManager.GetMusicNameByID(100));
		Assert.Throws<KeyNotFoundException>(() => DataManager.GetMusicNotesByID(101));
		Assert.Equal(new[] { BallSkin.Enum_Condition.LoginDay }, DataManager.GetBallSkinByID(4).GetConditions());
		Assert.Equal("Score|Score 100 in story", DataManager.GetBallSkinByID(3).desc);

		// The ReadConfigTable dictionaries are keyed by id, so [3] is the row with id 3, not the
		// fourth row.
		Stage stage = ReadConfigTable.StageDict[3];
		Assert.Equal(new object[] { 3, 3, 1, 5, 17f, 50f }, new object[] { ReadConfigTable.StageDict.Count, stage.id, stage.startCount, stage.hardCount, stage.hardHeight, stage.hardAngleMax });
		StageStory legacy = ReadConfigTable.StageStoryDict[4];
		Assert.Equal(new object[] { 5, "Allegro", 16, "Great" }, new object[] { ReadConfigTable.StageStoryDict.Count, legacy.name, legacy.count, legacy.chat03 });
		Assert.Equal(new[] { 3, 14, 2 }, new[] { ReadConfigTable.StageEndlessDict.Count, ReadConfigTable.StageEndlessDict[2].count, ReadConfigTable.StageEndlessDict[2].veryHardCount });
	}

	[Fact]
	public void PoolsPreloadSpawnReuseAndDestroy()
	{
		Play.Reset(Play.NewPrefs());
		// No theme runs in this test. The theme is what sets these resource paths, as the theme
		// test shows, so the shock effect path is set by hand before the pools preload.
		ConstantVar.ResourcePath_Particle_ShockEffect = "Particles/ShockEffect";
		GameObject game = new GameObject("Game");
		PoolManager manager = game.AddComponent<PoolManager>();
		PoolController pools = game.AddComponent<PoolController>();
		// One frame lets Start preload the pools. The particle pool's 7 is 1 shock effect plus 3
		// each for two drop decals.
		Run(1f / 30);
		// Start preloads: shock effect 1, each drop decal 3, goal label 1, prop 1, all inactive.
		Assert.Equal(new[] { 7, 1, 1 }, new[] { PoolManager.Pools["Pool_Particle"].transform.childCount, PoolManager.Pools["Pool_UI"].transform.childCount, PoolManager.Pools["Pool_Prop"].transform.childCount });
		foreach (Transform t in PoolManager.Pools["Pool_Particle"].transform) Assert.False(t.gameObject.activeSelf);

		Transform[] decals = new Transform[3];
		// These three spawns take preloaded decals, so the pool's child count stays at 7.
		for (int i = 0; i < 3; i++) decals[i] = pools.SpawnItem("Particles/DropEffect/DropDecal_02", "Pool_Particle");
		Assert.True(decals[2].gameObject.activeSelf);
		Assert.Equal("DropDecal_02", decals[2].name);
		Assert.Equal(7, decals[2].parent.childCount); // the preloaded ones
		// Despawning only deactivates the instance and keeps it in the pool, so the next spawn of
		// that prefab returns the same Transform.
		PoolManager.Pools["Pool_Particle"].Despawn(decals[1]);
		Assert.False(decals[1].gameObject.activeSelf);
		Assert.Same(decals[1], pools.SpawnItem("Particles/DropEffect/DropDecal_02", "Pool_Particle"));
		// With every decal in use the pool makes a new one, and the count grows to 8.
		pools.SpawnItem("Particles/DropEffect/DropDecal_02", "Pool_Particle"); // none free: a new one
		Assert.Equal(8, decals[2].parent.childCount);

		// By object: the object itself is the prefab, in a pool made for it.
		GameObject thing = new GameObject("Thing");
		Transform copy = pools.SpawnItem(thing, "Pool_Thing");
		Assert.NotSame(thing.transform, copy);
		Assert.Equal("Thing", copy.name);
		Assert.Same(PoolManager.Pools["Pool_Thing"].transform, copy.parent);
		PoolManager.Pools["Pool_Thing"].Despawn(copy);
		// A different GameObject with the same name gets the despawned copy back rather than a new
		// one.
		Assert.Same(copy, pools.SpawnItem(new GameObject("Thing"), "Pool_Thing"));

		// PoolManager: a pool on a given object keeps the object's name; Destroy by name; DestroyAll.
		GameObject owner = new GameObject("Owner");
		SpawnPool own = manager.Create("Pool_Own", owner);
		Assert.Same(own, PoolManager.Pools["Pool_Own"]);
		Assert.Equal("Owner", owner.name);
		// Destroy reports true for a known pool and false for an unknown name.
		Assert.True(manager.Destroy("Pool_Own"));
		Assert.False(manager.Destroy("Pool_None"));
		// Destruction is deferred to the end of a frame, so the owner is gone only after a frame
		// has run.
		Run(1f / 30);
		Assert.True(owner == null);
		SpawnPool ui = PoolManager.Pools["Pool_UI"];
		manager.DestroyAll();
		Run(1f / 30);
		Assert.Empty(PoolManager.Pools);
		Assert.True(ui == null);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ThemeAppliesItsDataAndCylindersTurnOnlyIfItSaysSo(bool rotate)
	{
		Play.Reset(Play.NewPrefs());
		GameObject towerObject = new GameObject("Tower");
		// The inactive tower object lets PlatformManager be added without running its start-up
		// code.
		towerObject.SetActive(false); // its Awake is not needed here
		PlatformManager tower = towerObject.AddComponent<PlatformManager>();
		GameObject cylinders = new GameObject("Cylinders");
		cylinders.transform.SetParent(tower.transform, false);
		ThemeData data = new ThemeData { platformsPath = "P/", breakEffectPath = "B", superBreakEffectPath = "S", dropEffectPath = "D", deadEffectPath = "X", platformEffectPath = "E", shockEffectPath = "K", cylinderHeight = 90f, isCylinderRotate = rotate, isExitCylinder = true, isShowDropEffect = true };
		ThemeData other = new ThemeData();
		GameObject[] mine = { data.light = new GameObject("Light"), data.ball = new GameObject("Ball"), data.trail = new GameObject("Trail"), data.lightPoint = new GameObject("LightPoint") };
		GameObject[] others = { other.light = new GameObject("Light2"), other.ball = new GameObject("Ball2"), other.trail = new GameObject("Trail2"), other.lightPoint = new GameObject("LightPoint2") };
		// The first theme's objects start inactive and the second's start active. Applying the
		// first entry must switch on its objects and switch off the other's.
		foreach (GameObject go in mine) go.SetActive(false);
		ThemeManager theme = Add<ThemeManager>("Theme", false);
		theme.platformManager = tower;
		theme.cylindersParent = cylinders;
		theme.tenmeData = new[] { data, other };
		theme.gameObject.SetActive(true);

		Assert.Equal("P/|B|S|D|X|E|K", string.Join("|", ConstantVar.ResourcePath_Platform, ConstantVar.ResourcePath_Particle_BreakEffect, ConstantVar.ResourcePath_Particle_SuperBreakEffect,
			ConstantVar.ResourcePath_Particle_DropEffect, ConstantVar.ResourcePath_Particle_DeadEffect, ConstantVar.ResourcePath_Particle_PlatformEffect, ConstantVar.ResourcePath_Particle_ShockEffect));
		// cylinderHeight is a private field of PlatformManager, read by reflection to check that
		// the theme's 90 reached it.
		Assert.Equal(90f, typeof(PlatformManager).GetField("cylinderHeight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tower));
		foreach (GameObject go in mine) Assert.True(go.activeSelf);
		foreach (GameObject go in others) Assert.False(go.activeSelf);
		// Flags never set in the data keep their default of false, and the two set true come
		// through unchanged.
		Assert.Equal(new[] { false, false, false, rotate, true, true, false, false }, new[] { theme.IsShowPlatformEffect, theme.IsShowProcessEffect, theme.IsShowBreakEffect,
			theme.IsCylinderRotate, theme.IsExitCylinder, theme.IsShowDropEffect, theme.IsShowFireEffect, theme.IsFixedHeightCylinder });

		// The cylinders are a child of the tower. With rotation on, they follow its 90° yaw; with
		// it off, their world yaw must stay 0, compared to 3 decimal places.
		tower.transform.rotation = Quaternion.Euler(0, 90, 0);
		Assert.Equal(rotate ? 90f : 0f, cylinders.transform.eulerAngles.y, 3);
	}

	// A theme with fixed-height cylinders takes the 1st to 4th of its zCylinder/ folder by platform height.
	[Fact]
	public void FixedHeightCylinderThemePlaysALevelThrough()
	{
		Played(theme => theme.isFixedHeightCylinder = true, () =>
		{
			Fall(6);
			Succeed();
		}, "s\tPlayerPrefs_ABType\tA");
		Assert.Equal(2, PlayerPrefsManger.CURRLEVEL);
	}

	// The example's scene built in this process, its theme changed, a game started and played; nothing
	// it logs may be an exception.
	static void Played(Action<ThemeData> theme, Action play, params string[] prefs)
	{
		// Each pref string is a type letter, a key and a value, separated by tabs.
		Play.Reset(Play.Prefs(prefs));
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console output goes to a StringWriter so the log can be searched for exceptions
		// afterwards.
		Console.SetOut(log);
		try
		{
			BuildScene();
			theme(MSingleton<ThemeManager>.Instance.tenmeData[0]);
			MSingleton<ThemeManager>.Instance.gameObject.SendMessage("Awake");
			Messenger.Broadcast("Messenger_StartGame");
			Run(0.1f);
			play();
		}
		finally
		{
			// Restored in finally, so a failing play step does not leave later tests writing into
			// this test's log.
			Console.SetOut(console);
		}
		// Checked only after the console is restored, so a failed assertion still leaves the real
		// console in place.
		Assert.DoesNotContain("Exception", log.ToString());
	}

	static void Fall(int platforms)
	{
		for (int i = 0; i < platforms; i++)
		{
			// Each step drops the ball 16 units and runs one frame, so the game reacts to each
			// drop before the next one. For example, Fall(6) moves it 96 units over 6 frames.
			MSingleton<Ball>.Instance.transform.position += Vector3.down * 16;
			Run(1f / 30);
		}
	}

	// The ball meets the last platform's Success part and the next level comes.
	static void Succeed()
	{
		// Every collider on the current platform tagged "Success" is handed to the ball's trigger
		// handler, as if the ball had touched it.
		foreach (Collider part in PlatformManager.GetCurrPlatform().GetComponentsInChildren<Collider>())
			if (part.tag == "Success")
				MSingleton<Ball>.Instance.gameObject.SendMessage("OnTriggerEnter", part);
		// 3.5 s is 105 frames, which gives the game time to move on to the next level.
		Run(3.5f);
	}

	// A theme that neither breaks platforms with an effect nor has cylinders: the endless tower takes
	// apart each passed platform itself and keeps growing.
	[Fact]
	public void EndlessTowerWithoutBreakEffectOrCylindersGoesOn()
	{
		Played(theme => { theme.isShowBreakEffect = false; theme.isExitCylinder = false; }, () =>
		{
			((GameUI)UnityEngine.Object.FindObjectOfType(typeof(GameUI))).ClickChangeType();
			Run(0.1f);
			Fall(12);
			Run(1f);
			// After 12 platforms the progress must have reached at least 12 / 30 = 0.4.
			Assert.True(MSingleton<PlatformManager>.Instance.GetProcess >= 12 / 30f);
		}, "s\tPlayerPrefs_ABType\tA", "i\tPlayerPrefs_CurrLevel\t5");
	}

	// Past a third of a story level the second background effect fades in; past two thirds the third one plays.
	[Fact]
	public void StoryProgressFadesInTheSecondThenTheThirdBackgroundEffect()
	{
		Played(theme => { }, () =>
		{
			SceneColorController colors = (SceneColorController)UnityEngine.Object.FindObjectOfType(typeof(SceneColorController));
			// The ball falls one platform at a time until the progress passes a third, so the
			// check runs just after the threshold.
			while (MSingleton<PlatformManager>.Instance.GetProcess <= 0.34f)
				Fall(1);
			// 1.2 s is 36 frames, which gives the fade time to finish. Its alpha is then compared
			// to 1 within one decimal place.
			Run(1.2f);
			Assert.True(colors.effect02.activeSelf && !colors.effect03.activeSelf);
			Assert.Equal(1f, colors.effect02BgRenderer.material.GetColor("_MainColor").a, 1);
			while (MSingleton<PlatformManager>.Instance.GetProcess <= 0.67f)
				Fall(1);
			Assert.True(colors.effect03.activeSelf);
		}, "s\tPlayerPrefs_ABType\tA", "i\tPlayerPrefs_CurrLevel\t3");
	}

	// With the plain groups, a level's platforms past its hard ones (its very hard ones) are built too.
	[Fact]
	public void NewStoryLogicBuildsTheVeryHardPlatformsOfALevel()
	{
		// The level-4 row is changed in place for this test only.
		StageStory level = DataManager.GetStageStoryByID(4);
		level.hardCount--;	// 3 start, 4 easy, 5 middle, 3 hard: the 16th platform is very hard
		// try/finally puts hardCount back even if the play fails, so later tests read the table as
		// in the CSV.
		try
		{
			Played(theme => { }, () =>
			{
				Fall(17);
				Succeed();
			}, "s\tPlayerPrefs_ABType\tA", "i\tPlayerPrefs_CurrLevel\t4", "i\tPlayerPrefs_AB_UseNewStoryLogic\t1");
		}
		finally
		{
			level.hardCount++;
		}
		// Falling through the 17 platforms and meeting Success moves the level counter from 4 to
		// 5.
		Assert.Equal(5, PlayerPrefsManger.CURRLEVEL);
	}
}
