/*
 * Holds the music and sound-effect switches. Each setter mutes the music source or every listed
 * effect source and writes 1 or 0 to PlayerPrefs. Awake restores both switches from PlayerPrefs.
 * Music and SoundEffects must be set before the setters run, since each setter uses them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound-effect switches, saved in PlayerPrefs and read back at the next start.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string PLAYER_PREF_MUSIC = "MusicEnabled";
    private const string PLAYER_PREF_SFX = "SFXEnabled";

    public AudioSource Music;
    public List<AudioSource> SoundEffects;

    private bool musicEnabled;
    private bool sfxEnabled;

    void Awake()
    {
        // A missing key defaults to 1, i.e. on; any stored value other than 1 reads as off.
        MusicEnabled = PlayerPrefs.GetInt(PLAYER_PREF_MUSIC, 1) == 1;
        SFXEnabled = PlayerPrefs.GetInt(PLAYER_PREF_SFX, 1) == 1;
    }

    public bool MusicEnabled
    {
        get { return musicEnabled; }
        set
        {
            musicEnabled = value;
            Music.mute = !value;
            PlayerPrefs.SetInt(PLAYER_PREF_MUSIC, value ? 1 : 0);
        }
    }

    public bool SFXEnabled
    {
        get { return sfxEnabled; }
        set
        {
            sfxEnabled = value;
            SoundEffects.ForEach(s => s.mute = !value);
            PlayerPrefs.SetInt(PLAYER_PREF_SFX, value ? 1 : 0);
        }
    }
}
