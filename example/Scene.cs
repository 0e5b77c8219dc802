// The host's part: builds the game's scene in code as the engine would load it, wiring what the
// scene wires (cross references, arrays, each screen's state); placeholders fill the rest.
using System;
using System.Collections.Generic;
using UnityEngine;
using UIFrame;

/// <summary>
/// Builds the game's scene in code, the way a loaded scene would arrive. Each top-level object is
/// created inactive, given its components and cross references, placeholder-filled by Host and only
/// then activated, so (as in Unity) no component's Awake runs before everything it points at
/// exists. Roots holds every top-level object, used for the final passes and for lookups. Screens
/// holds each screen made by AddScreen, listed by Program's "show". Find and PathOf let host
/// commands name an object by its name, full path or path suffix.
/// </summary>
static class Scene
{
	public static readonly List<GameObject> Roots = new List<GameObject>();
	public static readonly List<BaseUI> Screens = new List<BaseUI>();

	public static void Build()
	{
		Transform camera = Root("Main Camera");
		camera.gameObject.AddComponent<Camera>();
		camera.gameObject.tag = "MainCamera";

		Transform game = Root("Game");
		Add<GameController>(game);
		Add<FlurryManager>(game);
		Add<PoolManager>(game);
		PoolController poolController = Add<PoolController>(game);
		SoundController sound = Add<SoundController>(game);
		// One clip per SoundsType name less seven, plus seven piano clips; with 12 names, for
		// example, that is 5 and 7.
		sound.audioClipArray = Clips("clip", Enum.GetNames(typeof(SoundsType)).Length - 7);
		sound.pianoAudiolClips = Clips("piano", 7);
		Add<AdsController>(game);
		Add<PlatformCylinders>(game);
		Add<StaveController>(game);
		Add<RotateMusicNoteController>(game);
		Add<ParticleSystemController>(game);
		Add<PlatformBreakEffect>(game);
		Add<DoMeshCut>(game);
		Add<PlatformProp_Acc>(game);
		SceneColorController sceneColor = Add<SceneColorController>(game);
		sceneColor.pianoBgGrowColorArr = new Color[] { Color.white, Color.black };
		sceneColor.pianoCylinderGrowColorArr = new Color[] { Color.white, Color.black };

		Transform tower = Root("PlatformManager");
		PlatformManager platformManager = tower.gameObject.AddComponent<PlatformManager>();
		platformManager.lightLineColorArr = new Color[] { Color.white };
		// Set before ThemeManager is wired, since the theme takes this same Cylinders object.
		platformManager.cylindersParent = Child("Cylinders", tower);

		Transform ballObject = Root("Ball");
		ballObject.position = Vector3.up * 3;
		ballObject.gameObject.AddComponent<Ball>();

		Transform themeObject = Child("ThemeManager", game);
		// ThemeManager.Awake copies theme paths into ConstantVar from the chosen ThemeData, so
		// this single entry must be complete before activation.
		ThemeManager theme = themeObject.gameObject.AddComponent<ThemeManager>();
		theme.platformManager = platformManager;
		theme.cylindersParent = platformManager.cylindersParent.gameObject;
		theme.tenmeData = new ThemeData[] { new ThemeData() };
		ThemeData data = theme.tenmeData[0];
		// Skin and trail are children of Ball so they move with its transform.
		data.ball = Child("BallSkin", ballObject).gameObject;
		data.trail = Child("Trail", ballObject).gameObject;
		data.light = Child("Light", game).gameObject;
		data.lightPoint = Child("LightPoint", game).gameObject;
		data.platformsPath = "Platforms/_1Platform/";
		data.breakEffectPath = "Particles/BreakEffect";
		data.superBreakEffectPath = "Particles/SuperBreakEffect";
		data.dropEffectPath = "Particles/DropEffect/DropEffect_01";
		data.deadEffectPath = "Particles/DeadEffect";
		data.platformEffectPath = "Particles/PlatformEffect";
		data.shockEffectPath = "Particles/ShockEffect";
		data.cylinderHeight = 125.6f;
		data.isExitCylinder = true;
		data.isCylinderRotate = true;
		data.isShowDropEffect = true;
		data.isShowBreakEffect = true;

		Transform ui = Root("UI Root");
		ui.gameObject.AddComponent<UIRoot>();
		UIManager uiManager = Add<UIManager>(ui);
		uiManager.gameUI = AddScreen<GameUI>(ui, UIForm.GameUI, UIType.FullScreen).gameObject;
		uiManager.failUI = AddScreen<DeadUI>(ui, UIForm.DeadUI, UIType.FullScreen).gameObject;
		// SuccessUI, RateUI and TransitionUI are plain BaseUI, so each gets an explicit name;
		// otherwise all three would be called "BaseUI" and Find could not tell them apart.
		uiManager.successUI = AddScreen<BaseUI>(ui, UIForm.SuccessUI, UIType.FullScreen, "SuccessUI").gameObject;
		BallUI ballUI = AddScreen<BallUI>(ui, UIForm.BallUI, UIType.Window);
		ballUI.uiScrollView = Child("ScrollView", ballUI.transform).gameObject.AddComponent<UIScrollView>();
		ballUI.uiGrid = Child("Grid", ballUI.uiScrollView.transform).gameObject.AddComponent<UIGrid>();
		uiManager.ballUI = ballUI.gameObject;
		uiManager.ballStateUI = AddScreen<BallStateUI>(ui, UIForm.BallStateUI, UIType.Queue).gameObject;
		uiManager.rateUI = AddScreen<BaseUI>(ui, UIForm.RateUI, UIType.Queue, "RateUI").gameObject;
		uiManager.closeUI = AddScreen<QuitUI>(ui, UIForm.QuitUI, UIType.Queue).gameObject;
		BaseUI transition = AddScreen<BaseUI>(ui, UIForm.TransitionUI, UIType.FullScreen, "TransitionUI");
		uiManager.transitionUI = transition.gameObject;
		// One GameObject carries both the transition screen and its TransitionUI1 component.
		uiManager.transitionUI1 = transition.gameObject.AddComponent<TransitionUI1>();
		uiManager.failUI.GetComponent<DeadUI>().fadeOutUIWidget = new UIWidget[0];
		Add<SuccessEffect>(ui);
		Add<LevelProcessEffect>(ui).render = new Renderer[0];
		Add<TipMask>(ui);
		ToastLabel toast = Add<ToastLabel>(ui);
		toast.taArr = new TweenAlpha[0];
		toast.tsArr = new TweenScale[0];
		AdMaskTransit adMask = Add<AdMaskTransit>(ui);
		adMask.whiteMask = Mask(adMask.transform, "WhiteMask");
		adMask.whiteMaskTween = adMask.whiteMask.gameObject.AddComponent<TweenAlpha>();
		adMask.blackMask = Mask(adMask.transform, "BlackMask");
		adMask.blackMaskTween = adMask.blackMask.gameObject.AddComponent<TweenAlpha>();
		Add<BlackMaskTransit>(ui).blackMask = Mask(ui, "TransitMask");
		Add<BlackMask>(ui);

		// Runs while every root is still inactive. comboTipCon and toast.mUIWidget are read only
		// after this pass, so it must have set them or the next lines throw; the assignments below
		// overwrite whatever it left in those fields.
		foreach (GameObject root in Roots)
			Host.FillPlaceholders(root);
		ComboTipCon combo = uiManager.gameUI.GetComponent<GameUI>().comboTipCon;
		combo.bgSprite = new UISprite[0];
		combo.bgSpriteWidth = new int[0];
		toast.uiLabelArr = new UILabel[] { toast.mUIWidget.gameObject.AddComponent<UILabel>() };
		// Activation comes last, after all wiring; screens stay hidden because AddScreen
		// deactivated them.
		foreach (GameObject root in Roots)
			root.SetActive(true);
	}

	static Transform Root(string name)
	{
		// Starts inactive and is registered in Roots, so Build can fill and activate it later.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Roots.Add(go);
		return go.transform;
	}

	static Transform Child(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		// Passing false keeps the local transform, so the child sits at its parent's origin.
		child.SetParent(parent, false);
		return child;
	}

	static T Add<T>(Transform parent) where T : Component
	{
		// The child is named after the component type, for example "PoolManager", which is the
		// name Find and click commands use.
		return Child(typeof(T).Name, parent).gameObject.AddComponent<T>();
	}

	static AudioClip[] Clips(string name, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
		{
			clips[i] = new AudioClip();
			// Named prefix plus index, for example "piano0" to "piano6".
			clips[i].name = name + i;
		}
		return clips;
	}

	static UISprite Mask(Transform parent, string name)
	{
		UISprite sprite = Child(name, parent).gameObject.AddComponent<UISprite>();
		// The BoxCollider lets the mask sprite catch clicks.
		sprite.gameObject.AddComponent<BoxCollider>();
		return sprite;
	}

	static T AddScreen<T>(Transform parent, UIForm form, UIType type, string name = null) where T : BaseUI
	{
		// The state is set while the object is still inactive. The name defaults to the type name.
		T screen = Child(name ?? typeof(T).Name, parent).gameObject.AddComponent<T>();
		screen.state = new UIState { uiForm = form, uiType = type };
		screen.bgMask = Mask(screen.transform, "BgMask").gameObject;
		screen.bgMask.AddComponent<OnClick_UIMask>();
		// Stays inactive when its root is activated, so each screen starts closed.
		screen.gameObject.SetActive(false);
		Screens.Add(screen);
		return screen;
	}

	public static GameObject Find(string name)
	{
		// "Label#2" gives skip 1 and name "Label". The first match takes skip from 1 to 0 without
		// returning, and the second match returns. A leading '#' (hash 0) stays part of the name.
		int skip = 0, hash = name.IndexOf('#');	// NAME#N: the N-th object so named
		if (hash > 0)
		{
			skip = int.Parse(name.Substring(hash + 1)) - 1;
			name = name.Substring(0, hash);
		}
		// Inactive objects are searched too, in Roots order and then hierarchy order. A match is
		// an exact name, an exact full path or a path ending in "/" plus the name.
		foreach (GameObject root in Roots)
			foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
				if ((t.name == name || PathOf(t) == name || PathOf(t).EndsWith("/" + name)) && skip-- == 0)
					return t.gameObject;
		return null;
	}

	public static string PathOf(Transform t)
	{
		// Recursive from the root down, for example "UI Root/GameUI/BgMask".
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
