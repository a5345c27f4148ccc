/*
 * Plays the game's named sound effects and background music through Master Audio, and keeps music
 * settings in PlayerPrefs: whether music is on, which song index is current, and whether the
 * player has ever switched songs. Awake sets a static instance so other scripts can reach the
 * manager, then decides whether to resume the saved song, pick a random one, or stay silent. Every
 * song change goes through PlayMusic, which saves the index, sets or fades the group volume and
 * plays the group.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using EvbeDex;

public class SoundManager : MonoBehaviour
{

    /// <summary>
    /// Set by the latest Awake; buttons and the tracking code reach the manager through it.
    /// </summary>
    public static SoundManager instance;
    private Transform MoveAudioTransform;
    private Transform FlipAudioTransform;
    /// <summary>
    /// Master Audio group names of the songs, indexed alongside BackgroundMusicVolume, so both
    /// arrays need the same length and order.
    /// </summary>
    public string[] BackgroundMusicGroups;
    public float[] BackgroundMusicVolume;
    /// <summary>
    /// Static, so it outlives this component; a SoundManager created later in the same run sees
    /// music already playing and does not start it a second time.
    /// </summary>
    protected static bool backgroundMusicIsPlaying = false;
    const string SaveStringForUserPlayedMusic = "UserPlayedMusic";
    const string BackgroundMusicIndexKey = "JesterSolitaireBackgroundMusicIndex";
    const string UserHasSwitchedMusicOnceKey = "UserHasSwitchedMusicOnce";

    public bool BackgroundMusicIsPlaying { get { return backgroundMusicIsPlaying; } }

    void Awake()
    {
        instance = this;
        MoveAudioTransform = GameObject.Find("Move").transform;
        FlipAudioTransform = GameObject.Find("Flip").transform;

        if (MoveAudioTransform == null)
        {
            Debug.LogError("Did not find an audiosource for the MOVE sound. Should be located as a child for MasterAudio");
        }
        if (FlipAudioTransform == null)
        {
            Debug.LogError("Did not find an audiosource for the FLIP sound. Should be located as a child for MasterAudio");
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run music stays off and
        // the song index starts at 0.
        bool userHasSwitchedMusic = PlayerPrefs.GetInt(UserHasSwitchedMusicOnceKey) == 1;
        // Music plays only if the player left it on last time; a player who has switched songs
        // gets the saved song back, otherwise a random song is chosen.
        if (!backgroundMusicIsPlaying && DoesUserWantMusicToPlay())
        {
            if (userHasSwitchedMusic)
            {
                StartBackgroundMusic();
            }
            else
            {
                // Play random music
                PlayRandomMusic();
            }
        }

        MasterAudio.PlaySound("Fireplace");
    }

    bool DoesUserWantMusicToPlay()
    {
        return PlayerPrefs.GetInt(SaveStringForUserPlayedMusic) == 1;
    }

    void UserStartedMusic(bool didStart)
    {
        int didStartInt = didStart ? 1 : 0;
        PlayerPrefs.SetInt(SaveStringForUserPlayedMusic, didStartInt);
    }

    public void PlayDrop(Transform position)
    {
        MasterAudio.PlaySound("Drop");
    }

    public void PlayFlipStock()
    {
        MasterAudio.PlaySound("FlipStock");
    }

    public void PlayFlipWaste(float lengthOfCompleteSound)
    {
        StartCoroutine(PlayCompleteFlipWasteSound(lengthOfCompleteSound));
    }


    IEnumerator PlayCompleteFlipWasteSound(float lengthOfCompleteSound)
    {
        // The start sound runs for the given length minus 0.5 s, then fades over 0.3 s while the
        // end sound plays; a length of 1.2 waits 0.7 s.
        float lengthOfFadeOut = 0.5f;
        float lengthOfFwirlSound = lengthOfCompleteSound - lengthOfFadeOut;

        Debug.Log("Want to start playing flip sound");
        MasterAudio.PlaySound("FlipWasteStart");

        yield return new WaitForSeconds(lengthOfFwirlSound);
        Debug.Log("Want to start fade out sound");
        MasterAudio.FadeOutAllOfSound("FlipWasteStart", 0.3f);
        MasterAudio.PlaySound("FlipWasteEnd");
    }



    public void PlayMove(Transform transform)
    {
        // The Move transform is placed at the card before the sound starts.
        MoveAudioTransform.position = transform.position;
        MasterAudio.PlaySound("Move");
    }

    public void PlayFlipCardWithDelay(Transform transform, float delay)
    {

        // The position is set now but the sound starts only after the delay, so another call
        // within that delay moves the Flip transform for both sounds.
        FlipAudioTransform.position = transform.position;
        StartCoroutine(PlaySoundWithDelay("Flip", delay));
    }

    IEnumerator PlaySoundWithDelay(string nameOfSound, float delay)
    {
        yield return new WaitForSeconds(delay);

        MasterAudio.PlaySound(nameOfSound);
    }

    public void PlayRestart()
    {
        MasterAudio.PlaySound("Restart");
        MasterAudio.PlaySound("ButtonPress2");
    }

    public void PlayStartDeal()
    {
        MasterAudio.PlaySound("sounds_start_deal_temp");
    }

    public void PlayUndo()
    {
        MasterAudio.PlaySound("Undo");
        MasterAudio.PlaySound("ButtonPress2");
    }

    public void PlayWin()
    {
        MasterAudio.PlaySound("WinSound");
    }

    public void PlayAmountOfCardsToDrawSwitch()
    {
        MasterAudio.PlaySound("CardOnTableSpin");
    }

    public void PlayThreeCardDrawIsStartingAfterDelay(float delay)
    {
        StartCoroutine(PlaySoundWithDelay("ThreeCardDrawSwitch", delay));
    }

    public void PlayJesterWaveSound()
    {
        MasterAudio.PlaySound("JesterLaugh");
    }

    public void PlayNextBackgroundMusic()
    {
        StartCoroutine(PlayNextBackgroundMusicWithFade());
        // Saved so the next Awake restores the chosen song rather than a random one.
        PlayerPrefs.SetInt(UserHasSwitchedMusicOnceKey, 1);
    }

    IEnumerator PlayNextBackgroundMusicWithFade()
    {
        string oldMusic = CurrentBackgroundMusicName();
        // Wraps to the first song: with three groups, index 2 becomes 0. The old name is read
        // before the index is saved, since CurrentBackgroundMusicName reads the saved index.
        int newIndex = (GetCurrentBackgroundMusicIndex() + 1) % BackgroundMusicGroups.Length;
        SetCurrentBackgroundMusicIndex(newIndex);

        // The old group fades over 1 s under the static sound but is stopped after 0.5 s; the new
        // song then fades in over 1 s.
        MasterAudio.FadeSoundGroupToVolume(oldMusic, 0, 1);
        MasterAudio.PlaySound("RadioStatic");
        yield return new WaitForSeconds(0.5f);
        MasterAudio.StopAllOfSound(oldMusic);

        float lengthOfFadeIn = 1;
        PlayMusic(newIndex, lengthOfFadeIn);
    }

    public void StopBackgroundMusic()
    {
        MasterAudio.StopAllOfSound(CurrentBackgroundMusicName());
        backgroundMusicIsPlaying = false;
        // Saves music as off, so the next Awake stays silent.
        UserStartedMusic(false);
    }

    public void StartBackgroundMusic()
    {
        PlayMusic(GetCurrentBackgroundMusicIndex(), 1f);
        backgroundMusicIsPlaying = true;
        // Saves music as on; PlayMusic on its own does not change this choice.
        UserStartedMusic(true);
    }

    public void PlayRadioButtonPress()
    {
        MasterAudio.PlaySound("RadioButtonPress");
    }

    protected string CurrentBackgroundMusicName()
    {
        // The current song is the index stored in PlayerPrefs, not a field.
        return BackgroundMusicGroups[GetCurrentBackgroundMusicIndex()];
    }

    /// <summary>
    /// Saves the index first, so CurrentBackgroundMusicName and VolumeForCurrentSong both resolve
    /// to musicIndex. A non-zero fadeInTime mutes the group and fades it up to the song's volume;
    /// zero sets that volume at once.
    /// </summary>
    void PlayMusic(int musicIndex, float fadeInTime = 0f)
    {
        PlayerPrefs.SetInt(BackgroundMusicIndexKey, musicIndex);
        string groupName = CurrentBackgroundMusicName();

        if (fadeInTime != 0f)
        {
            MasterAudio.SetGroupVolume(groupName, 0);
            MasterAudio.FadeSoundGroupToVolume(groupName, VolumeForCurrentSong(), fadeInTime);
        }
        else
        {
            MasterAudio.SetGroupVolume(groupName, VolumeForCurrentSong());
        }

        MasterAudio.PlaySound(CurrentBackgroundMusicName());
        backgroundMusicIsPlaying = true;
    }

    void PlayRandomMusic()
    {
        // Range with int arguments excludes the upper bound, giving an index from 0 to Length - 1.
        int musicIndex = UnityEngine.Random.Range(0, BackgroundMusicGroups.Length);
        Debug.Log("Play random music with index: " + musicIndex);
        PlayMusic(musicIndex, 1f);
    }

    int GetCurrentBackgroundMusicIndex()
    {
        return PlayerPrefs.GetInt(BackgroundMusicIndexKey);
    }

    void SetCurrentBackgroundMusicIndex(int index)
    {
        PlayerPrefs.SetInt(BackgroundMusicIndexKey, index);
    }

    float VolumeForCurrentSong()
    {
        // Reads the volume at the same index as the current group name.
        return BackgroundMusicVolume[GetCurrentBackgroundMusicIndex()];
    }

    /// <summary>
    /// Returns the current group name while music plays, otherwise the fixed text "No music"; used
    /// as an analytics parameter.
    /// </summary>
    public string GetCurrentlyPlayingSongForTracking()
    {
        if (instance.BackgroundMusicIsPlaying)
        {
            return instance.CurrentBackgroundMusicName();
        }
        else
        {
            return "No music";
        }
    }
}
