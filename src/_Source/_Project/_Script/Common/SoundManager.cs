/*
 * A lazily created singleton with two AudioSources: a looping one for background music and one for
 * overlapping effects. Their volumes are loaded from and saved to PlayerPrefs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                _instance = go.AddComponent<SoundManager>();
                // Init runs right after creation, so both sources exist before any caller uses
                // Instance.
                _instance.Init();
            }
            return _instance;
        }
    }

    AudioSource _bgm;
    AudioSource _sound;

    float _volume;
    float _volumeBgm;

    void Init()
    {
        _bgm = gameObject.AddComponent<AudioSource>();
        _bgm.loop = true;
        _sound = gameObject.AddComponent<AudioSource>();

        // Saved volumes take priority; the Define defaults apply only when no value has been
        // stored.
        _volume = PlayerPrefs.GetFloat(PlayerPrefabsKey.VOLUME_SOUND, Define.DEFAULT_SOUND_VOLUME);
        _volumeBgm = PlayerPrefs.GetFloat(PlayerPrefabsKey.VOLUME_BGM, Define.DEFAULT_BGM_VOLUME);
        _sound.volume = _volume;
        _bgm.volume = _volumeBgm;
    }

    public void PlayBgm(string path)
    {
        _bgm.Stop();
        _bgm.clip = ResourceManager.Load<AudioClip>(path);
        _bgm.loop = true;
        _bgm.Play();
    }

    public void PlaySound(string path)
    {
        // PlayOneShot lets effects overlap on one source, and the source volume still scales each
        // one.
        _sound.PlayOneShot(ResourceManager.Load<AudioClip>(path), 1f);
    }

    public void SetVolume(float volume)
    {
        _volume = volume;
        _sound.volume = volume;
        // The value is stored in PlayerPrefs but not flushed with PlayerPrefs.Save here.
        PlayerPrefs.SetFloat(PlayerPrefabsKey.VOLUME_SOUND, volume);
    }

    public void SetVolumeBgm(float volume)
    {
        _volumeBgm = volume;
        _bgm.volume = volume;
        PlayerPrefs.SetFloat(PlayerPrefabsKey.VOLUME_BGM, volume);
    }
}
