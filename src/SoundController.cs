/*
 * Plays sound effects and a piano melody driven by taps. Awake maps clips to SoundsType values by
 * array position, loads the stored note sequences and restores saved volumes. On the start-game
 * message, ResetMusic picks the sequence for the current mode and level. Each PlayPianoKey call
 * plays that sequence's next note through PlayEffect, which reuses an idle AudioSource from a
 * growing pool or adds a new one. Volume changes go to existing sources and are saved to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController : MSingleton<SoundController> {
	//音频片段
	public AudioClip[] audioClipArray;
	Dictionary<SoundsType, AudioClip> audioDic = new Dictionary<SoundsType, AudioClip> ();
	List<AudioSource>  audioSourceEffectList = new List<AudioSource>();

	//背景音乐音频播放器
	private AudioSource audioSourceBg;
	private float volumeBg;
	private float volumeEffect;

    public AudioClip[] audioClipArray_Horse;
    public AudioClip[] basket;
    public AudioClip[] football;
    public AudioClip[] pianoAudiolClips;

    void Awake()
    {
        base.Awake();
        // Keys are array positions: clip i becomes SoundsType i, and the piano clips follow after
        // the last general clip. So the enum order must match the inspector arrays, and a repeated
        // key makes Dictionary.Add throw.
        for (int i = 0; i < audioClipArray.Length; i++)
        {
            audioDic.Add((SoundsType)i, audioClipArray[i]);
        }
        for (int i = 0; i < pianoAudiolClips.Length; i++)
        {
            audioDic.Add((SoundsType)(i + audioClipArray.Length), pianoAudiolClips[i]);
        }
        volumeBg = PlayerPrefs.GetFloat("PlayerPrefs_VolumeBg", 1);
		volumeEffect = PlayerPrefs.GetFloat ("PlayerPrefs_VolumeEffect", 1);
		Messenger.AddListener ("Messenger_StartGame", ResetMusic);
        // musicArrList[i] holds the notes of music ID i + 1, for IDs 1 to 100.
        for (int i = 1; i <= 100; i++)
        {
            musicArrList.Add(DataManager.GetMusicNotesByID(i));
        }
    }

    /// <summary>
    /// The default melody is used until ResetMusic replaces it. Each number is later cast to
    /// PianoType.
    /// </summary>
    int[] currMusic = { 1, 1, 5, 5, 6, 6, 5, 4, 4, 3, 3, 2, 2, 1, 5, 5, 4, 4, 3, 3, 2, 5, 5, 4, 4, 3, 3, 2, 1, 1, 5, 5, 6, 6, 5, 4, 4, 3, 3, 2, 2, 1 };
    int currMusicIndex;
    int currIndex = 0;
	List<int[]> musicArrList = new List<int[]>();

    void ResetMusic()
    {
        currIndex = 0;
		string name = string.Empty;
        if(GameController.CurrGameType == GameType.Endless)
        {
            currMusic = musicArrList[0];
			name = DataManager.GetMusicNameByID(1);
		}
        else
        {
			// Story levels cycle through the stage count of the current A/B group. With 30 stages,
			// level 35 gives index (35 - 1) % 30 = 4, which is music ID 5. The name lookup repeats
			// the same index plus one.
			currMusic = musicArrList[(PlayerPrefsManger.CURRLEVEL - 1) % (ABTest.GetCurrABTypeStr() == "A" ? DataManager.GetStageStoryCount() : DataManager.GetStageStoryNewCount())];
			name = DataManager.GetMusicNameByID((PlayerPrefsManger.CURRLEVEL - 1) % (ABTest.GetCurrABTypeStr() == "A" ? DataManager.GetStageStoryCount() : DataManager.GetStageStoryNewCount()) + 1);
		}
		Messenger.Broadcast<string> ("Messenger_ChangeMusic", name);
	}

	void InitAudioClipDic()
	{
		List<AudioClip> listClips = new List<AudioClip> ();
		//背景音乐
		listClips.Add (Resources.Load ("Sounds/Bg/b_night") as AudioClip);

		for (int i = 0; i < listClips.Count; i++) {
			// Keys start at 0, so this cannot run after Awake has added those keys, or
			// Dictionary.Add throws.
			audioDic.Add((SoundsType)i, listClips[i]);
		}
	}


	public void PlayBg (SoundsType type)
	{
	}

    public void PlayEffect(SoundsType type, bool isLoop = false, float pitch = 1)
    {
        if (type == SoundsType.Drop_Leaf)
        {
            // Drop_Leaf sounds are throttled to at most one every 0.2 seconds. Throttled calls are
            // dropped, not queued.
            if (Time.time - lastPlayDropEffectTime < 0.2f)
            {
                return;
            }
            else
            {
                lastPlayDropEffectTime = Time.time;
            }
        }
        if (type == SoundsType.Break_Break)
        {
            // Consecutive Break_Break plays rise in pitch (1.0, 1.06, 1.12 and so on), and any
            // other sound type resets the step to 1.
            pitch = m_pitch;
            m_pitch += 0.06f;
        }
        else
        {
            m_pitch = 1f;
        }
        // The first idle source is reused. Only when all are busy is a new AudioSource added, and
        // sources are never removed, so the pool grows to the largest number of overlapping
        // effects.
        for (int i = 0; i < audioSourceEffectList.Count; i++)
        {
            if (!audioSourceEffectList[i].isPlaying)
            {
                // audioDic[type] throws KeyNotFoundException if no clip was registered for that
                // type.
                audioSourceEffectList[i].clip = audioDic[type];
                audioSourceEffectList[i].loop = isLoop;
                audioSourceEffectList[i].volume = volumeEffect;
                audioSourceEffectList[i].pitch = pitch;
                audioSourceEffectList[i].Play();
                return;
            }
        }
        AudioSource tempAudio = gameObject.AddComponent<AudioSource>();
        tempAudio.clip = audioDic[type];
        tempAudio.loop = isLoop;
        tempAudio.volume = volumeEffect;
        tempAudio.pitch = pitch;
        tempAudio.Play();
        audioSourceEffectList.Add(tempAudio);
    }

    float lastPlayDropEffectTime;

    public void PlayPianoKey(PianoType pianoType)
    {
        if (isAutoPlay)
        {
            CancelInvoke("AutoPlay");
            isAutoPlay = false;
        }
        // Taps within 0.1 s of the last note are ignored. Using unscaled time keeps this check
        // working when timeScale changes.
        if (Mathf.Abs(Time.unscaledTime - lastPlayTime) <= 0.1f)
        {
            return;
        }
        lastPlayTime = Time.unscaledTime;
        // The passed pianoType is replaced by the melody's next note, so the caller's value does
        // not choose the note. The index wraps to 0 after the last note.
        pianoType = (PianoType)currMusic[currIndex];
        currIndex++;
        if (currIndex >= currMusic.Length)
        {
            currIndex = 0;
        }
        // A value that matches none of piano_01 to piano_07 plays nothing, but it still advances
        // the melody and triggers the visuals below.
        if (pianoType == PianoType.piano_01)
        {
            PlayEffect(SoundsType.piano_01, false);
        }
        else if (pianoType == PianoType.piano_02)
        {
            PlayEffect(SoundsType.piano_02, false);
        }
        else if (pianoType == PianoType.piano_03)
        {
            PlayEffect(SoundsType.piano_03, false);
        }
        else if (pianoType == PianoType.piano_04)
        {
            PlayEffect(SoundsType.piano_04, false);
        }
        else if (pianoType == PianoType.piano_05)
        {
            PlayEffect(SoundsType.piano_05, false);
        }
        else if (pianoType == PianoType.piano_06)
        {
            PlayEffect(SoundsType.piano_06, false);
        }
        else if (pianoType == PianoType.piano_07)
        {
            PlayEffect(SoundsType.piano_07, false);
        }
        RotateMusicNoteController.Instance.ShowNote();
        StaveController.Instance.MoveCylinders();
    }
	float m_pitch = 1f;
	float timetimetime = 0f;


    /// <summary>
    /// Uses the same note stepping and 0.1 s check as PlayPianoKey, sharing currIndex and
    /// lastPlayTime with it, but shows no note or cylinder visuals.
    /// </summary>
    public void AutoPlay()
    {
        if (Mathf.Abs(Time.unscaledTime - lastPlayTime) <= 0.1f)
        {
            return;
        }
        lastPlayTime = Time.unscaledTime;
        PianoType pianoType = (PianoType)currMusic[currIndex];
        currIndex++;
        if (currIndex >= currMusic.Length)
        {
            currIndex = 0;
        }
        if (pianoType == PianoType.piano_01)
        {
            PlayEffect(SoundsType.piano_01, false);
        }
        else if (pianoType == PianoType.piano_02)
        {
            PlayEffect(SoundsType.piano_02, false);
        }
        else if (pianoType == PianoType.piano_03)
        {
            PlayEffect(SoundsType.piano_03, false);
        }
        else if (pianoType == PianoType.piano_04)
        {
            PlayEffect(SoundsType.piano_04, false);
        }
        else if (pianoType == PianoType.piano_05)
        {
            PlayEffect(SoundsType.piano_05, false);
        }
        else if (pianoType == PianoType.piano_06)
        {
            PlayEffect(SoundsType.piano_06, false);
        }
        else if (pianoType == PianoType.piano_07)
        {
            PlayEffect(SoundsType.piano_07, false);
        }
    }

    /// <summary>
    /// Starts at -10 so the first note is never blocked by the 0.1 s check.
    /// </summary>
    private float lastPlayTime = -10;

    private bool isAutoPlay = false;


	//控制背景音乐的停止播放
	public void StopBg ()
	{
		if (audioSourceBg && audioSourceBg.isPlaying) {
			audioSourceBg.Stop();
		}
	}

	//停止播放音效
	public void StopEffect(SoundsType type)
	{
		for (int i = 0; i < audioSourceEffectList.Count; i++) {
			// Stops every playing source holding this type's clip, so several overlapping copies
			// all stop.
			if (audioDic[type] == audioSourceEffectList[i].clip && audioSourceEffectList[i].isPlaying) {
				audioSourceEffectList[i].Stop();
			}
		}
	}

	public void AdjustBg(float process)
	{
		if (audioSourceBg) {
			audioSourceBg.volume = process;
		}
		volumeBg = process;
		// The saved volume is read back in Awake, with a default of 1.
		PlayerPrefs.SetFloat ("PlayerPrefs_VolumeBg", volumeBg);
	}


	public void AdjustEffect(float process)
	{
		for (int i = 0; i < audioSourceEffectList.Count; i++) {
			audioSourceEffectList[i].volume = process;
		}
		volumeEffect = process;
		PlayerPrefs.SetFloat ("PlayerPrefs_VolumeEffect", volumeEffect);
	}

	public void ClickSoundOnOffBtn()
	{
		// The on/off state comes from the background volume alone. Turning off sets both volumes
		// to 0, and turning on sets both to 1, discarding any earlier level.
		if (volumeBg > 0) {
			AdjustBg (0);
			AdjustEffect (0);
			//控制声音开关的场景，总次数
			FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_Clicks, "Sound_Off");
		} else {
			AdjustBg (1);
			AdjustEffect (1);
			FlurryManager.RecordFlurry (FlurryManager.Event_UI.Button_Clicks, "Sound_On");
		}

	}

	public bool IsSoundOn()
	{
		return volumeBg > 0;
	}
}
