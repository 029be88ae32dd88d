/*
 * Plays sound effects by loading a clip from Resources under "Sfx/", playing it on a temporary
 * AudioSource, and removing that source when playback ends. Callers either use PlaySound on
 * Instance or invoke the static playSound event, which always plays at pitch and volume 1. Looped
 * sounds take a numbered slot in loopChannels and keep playing until EndLoop marks that slot.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    static public AudioManager Instance;
    /// <summary>
    /// Arguments are sound name, parent transform, spatial blend and loop channel, in that order.
    /// </summary>
    static public UnityEvent<string, Transform, float, int> playSound = new UnityEvent<string, Transform, float, int>();

    /// <summary>
    /// Per-channel state: 0 idle, 1 looping, 2 asked to stop; valid channels are 0 to 9.
    /// </summary>
    static public int[] loopChannels = new int[10];
    public AudioMixerGroup sound;

    void Awake()
    {
        Instance = this;
        // The listener is removed again in OnDestroy, because the static event outlives this
        // component.
        playSound.AddListener(PlaySoundInvoke);
    }

    void OnDestroy()
    {
        playSound.RemoveListener(PlaySoundInvoke);
    }

    public void PlaySound(string soundName, Transform parent = null, float spacialBlend = 0, int loopChannel = -1, float pitch = 1, float volume = 1)
    {
        StartCoroutine(SoundSequence(soundName, parent, spacialBlend, loopChannel, pitch, volume));
    }

    public void PlaySoundInvoke(string soundName, Transform parent = null, float spacialBlend = 0, int loopChannel = -1)
    {
        StartCoroutine(SoundSequence(soundName, parent, spacialBlend, loopChannel, 1, 1));
    }
    public IEnumerator SoundSequence(string soundName, Transform parent = null, float spacialBlend = 0, int loopChannel = -1, float pitch = 1, float volume = 1)
    {
        AudioSource source;
        // A blend of exactly 0 (pure 2D) puts the source on the manager; any other value attaches
        // it to parent, so the sound follows that object.
        if (spacialBlend == 0)
        {
            source = this.gameObject.AddComponent<AudioSource>();
        }
        else
        {
            source = parent.AddComponent<AudioSource>();
        }
        source.outputAudioMixerGroup = sound;
        source.spatialBlend = spacialBlend;
        source.pitch = pitch;
        source.volume = volume;
        source.clip = Resources.Load("Sfx/" + soundName) as AudioClip;
        if (loopChannel == -1)
        {
            source.Play();
            yield return new WaitUntil(() => !source.isPlaying);
        }
        else
        {
            loopChannels[loopChannel] = 1;
            source.loop = true;
            source.Play();
            // The loop holds until EndLoop(loopChannel) writes 2; for example, EndLoop(3) ends the
            // sound started with loopChannel 3.
            yield return new WaitUntil(() => loopChannels[loopChannel] == 2);
            loopChannels[loopChannel] = 0;
        }
        // Only the AudioSource component is destroyed, not the GameObject it sits on.
        Destroy(source);
    }
    public static void EndLoop(int channel)
    {
        loopChannels[channel] = 2;
    }
}
