using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the music and the sound effects through AudioSources on one object kept across scene
/// loads. One piece of music plays at a time and loops until it is stopped; each effect has its
/// own source, so different effects sound together. Clips are loaded from Resources/Sound by
/// name, and the volumes start from the ones GameSave holds.
/// </summary>
public static class GameSound
{
    private static GameObject m_speaker;
    private static AudioSource m_bgm;
    private static Dictionary<string, AudioSource> m_sfx = new Dictionary<string, AudioSource>();
    private static float m_volumeSFX;

    /// <summary>
    /// A destroyed object compares equal to null, so the speaker is built again, with the saved
    /// volumes, whenever it no longer exists.
    /// </summary>
    private static void Speaker()
    {
        if (m_speaker == null)
        {
            m_speaker = new GameObject("GameSound");
            GameObject.DontDestroyOnLoad(m_speaker);
            m_bgm = m_speaker.AddComponent<AudioSource>();
            m_bgm.loop = true;
            m_bgm.volume = GameSave.Manager().data.soundBGM;
            m_volumeSFX = GameSave.Manager().data.soundEFX;
            m_sfx.Clear();
        }
    }

    public static void StartBGM(string _name)
    {
        Speaker();
        m_bgm.clip = Resources.Load<AudioClip>("Sound/" + _name);
        m_bgm.Play();
    }

    /// <summary>
    /// Stops the music if _name is the piece playing. With _stopSFX the effects still sounding
    /// stop too, as when a battle is left from the pause menu; a won or lost battle passes false
    /// so the last explosion plays out under the result jingle.
    /// </summary>
    public static void StopBGM(string _name, bool _stopSFX = true)
    {
        if (IsPlayingBGM(_name))
        {
            m_bgm.Stop();
        }
        if (_stopSFX)
        {
            foreach (AudioSource _source in m_sfx.Values)
            {
                _source.Stop();
            }
        }
    }

    public static bool IsPlayingBGM(string _name)
    {
        Speaker();
        return m_bgm.isPlaying && m_bgm.clip.name == _name;
    }

    /// <summary>
    /// With _restart an effect that is still sounding starts again from its beginning, as a button
    /// click does; without it a sounding effect is left to finish, so shots and explosions that
    /// come together are heard once.
    /// </summary>
    public static void StartSFX(string _name, bool _restart = true)
    {
        Speaker();
        AudioSource _source;
        if (!m_sfx.TryGetValue(_name, out _source))
        {
            _source = m_speaker.AddComponent<AudioSource>();
            _source.clip = Resources.Load<AudioClip>("Sound/" + _name);
            _source.volume = m_volumeSFX;
            m_sfx.Add(_name, _source);
        }
        if (_restart || !_source.isPlaying)
        {
            _source.Play();
        }
    }

    public static void SetVolumeBGM(float _value)
    {
        Speaker();
        m_bgm.volume = _value;
    }

    public static void SetVolumeSFX(float _value)
    {
        Speaker();
        m_volumeSFX = _value;
        foreach (AudioSource _source in m_sfx.Values)
        {
            _source.volume = _value;
        }
    }
}
