/*
 * Plays looping background music from one AudioSource and sound effects from a pool of extra
 * AudioSources on the same GameObject. Idle pool sources are reused before a new one is added.
 * Stopping a clip fades every source that holds it.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    
    private AudioSource BackgroundMusic;
    public AudioClip StartBackgroundMusicAudioClip;
    public AudioClip[] acs;
    public int StartDelay;

    public float BackgroundMusicVolume
    {
        get { return BackgroundMusic.volume; }
        set { BackgroundMusic.volume = value; }
    }

    private List<AudioSource> EffectSounds;

    private float effectSoundVolume = 1;

    public float EffectSoundVolume
    {
        get { return effectSoundVolume; }
        set
        {
            effectSoundVolume = value;
            // Applies to every pooled source at once; PlaySoundEffect scales each new clip's own
            // volume by it.
            foreach (var n in EffectSounds)
            {
                n.volume = effectSoundVolume;
            }
        }
    }

    public static SoundController instance;
    void Start()
    {
         // Start creates both the music source and the empty effect pool, so PlaySoundEffect and
         // EffectSoundVolume rely on Start having run.
         BackgroundMusic = gameObject.AddComponent<AudioSource>();
         BackgroundMusic.playOnAwake = false;
         BackgroundMusic.clip = StartBackgroundMusicAudioClip;
         BackgroundMusic.volume = 0.64f;
         BackgroundMusic.loop = true;
         BackgroundMusic.Play();
         instance = this;
         // Keeps this object, its sources and the playing music alive across scene loads.
         DontDestroyOnLoad(gameObject);
         EffectSounds = new List<AudioSource>();
    }

    public void PlaySoundEffect(AudioClip ac,bool isLooping = false,float volume = 1.0f)
    {
        AudioSource source;
        // The first idle source is reused, and another is added only when all are playing. The
        // pool therefore grows to the largest number of effects heard at once.
        if (EffectSounds.Any(n => !n.isPlaying))
        {
            source = EffectSounds.First(n => !n.isPlaying);
        }
        else
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            EffectSounds.Add(source);
        }

        source.clip = ac;
        // For example, volume 0.5 with effectSoundVolume 0.8 gives 0.4. Volume is set on every
        // play, so a source faded to 0 by StopPlayingSoundEffect is heard again when reused.
        source.volume = volume * effectSoundVolume;
        source.Play();
        source.loop = isLooping;
    }

    public void StopPlayingSoundEffect(AudioClip ac, float fadeTime = 0.0f)
    {
        foreach (var item in EffectSounds.Where(n => n.clip == ac))
        {
            // OnKill fires when the fade tween ends, so each source stops once its volume has
            // reached 0.
            item.DOFade(0.0f, fadeTime).OnKill(item.Stop);
        }
    }

}
