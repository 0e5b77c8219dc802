/*
 * The game's enums. Values that code indexes or casts are fixed:
 * SoundsType — non-piano members index SoundController.audioClipArray, piano_01..07 follow right after;
 * PianoType — piano_0N == N (one digit per note); ThemeType — index into ThemeManager.tenmeData;
 * the value-0 members are the defaults of fields left unset.
 */

public enum GameType
{
	Normal = 0,
	Story = 0,	// same mode as Normal
	Endless = 1,
}

public enum SoundsType
{
	Button,
	Drop_Leaf,
	Break_Break,
	piano_01,
	piano_02,
	piano_03,
	piano_04,
	piano_05,
	piano_06,
	piano_07,
}

public enum PianoType
{
	piano_01 = 1,
	piano_02 = 2,
	piano_03 = 3,
	piano_04 = 4,
	piano_05 = 5,
	piano_06 = 6,
	piano_07 = 7,
}

public enum ThemeType
{
	Glow01,
}

public enum UIForm
{
	GameUI,
	DeadUI,
	SuccessUI,
	BallUI,
	BallStateUI,
	RateUI,
	QuitUI,
	TransitionUI,
}

public enum UIType
{
	FullScreen,
	Window,
	Queue,
}

public enum UIBgMaskType
{
	Opacity,
	Transparent,
}

public enum UIWindowShowMode
{
	HideOtherWindow,
	DestoryOtherWindow,
	VisibleWithNothing,
}

public enum UIWindowType
{
	Normal,
	Fixed,
	Dialog,
}

public enum UIWindowColliderMode
{
	None,
	Normal,
	WithBg,
}
