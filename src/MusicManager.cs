/*
 * Plays music and ambience through mixer snapshots and their audio sources, using one shared
 * instance that is kept across scene loads. Each change moves to a snapshot and starts
 * PlayStopAudioSource coroutines. Sources that should sound start at once, while sources that are
 * leaving stop only after the transition time, so the snapshot can fade them first. The
 * audioSourcesPlaying set records the latest request for each source, and a delayed stop checks it
 * so that a source requested again in the meantime keeps playing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;
using System.Collections;

public class MusicManager : MonoBehaviour {
    public AudioMixer masterAudioMixer;
    public AudioMixer masterMusicMixer;
    public AudioMixerSnapshot audioSoundsNormal;
    public AudioMixerSnapshot audioSoundsMute;
    public AudioMixerSnapshot snapshotMusicOff;
    public AudioMixerSnapshot snapshotMusicIntro;
    public AudioMixerSnapshot snapshotMusicGame;
    public AudioMixerSnapshot snapshotAmbienceDay;
    public AudioMixerSnapshot snapshotAmbienceNight;
    public AudioSource audioClick;
    public AudioSource audioTrigger;
    public AudioSource audiosourceMusicIntro;
    public AudioSource audiosourceGameMusic;
    public AudioSource audiosourceWind;
    public AudioSource audiosourceBirds;
    public AudioSource audiosourceCrickets;
    public AudioSource audioSourceSuccess;
    public AudioSource audioSourceFireworks;
    public AudioSource audioCountdown;

    public enum Music {
        Intro,
        Game
    }

    public enum Ambience {
        None,
        Day,
        Night
    }


    public static MusicManager instance = null;
    public Music currentMusic;
    /// <summary>
    /// Starts as None, so the first setAmbience call always applies. A call for the ambience that
    /// is already current is ignored.
    /// </summary>
    Ambience currentAmbience;

    HashSet<AudioSource> audioSourcesPlaying = new HashSet<AudioSource>();

    void Awake () {
        // The first instance becomes the shared instance, and any later copy destroys its own
        // GameObject.
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void setMusicLowpassed(bool enable) {
        if (enable) {
            // A cutoff of 500 filters the music heavily. A cutoff of 22000 sits at the top of
            // human hearing, so the music passes practically unfiltered.
            masterMusicMixer.SetFloat("LowpassCutoffFreq", 500f);
        } else {
            masterMusicMixer.SetFloat("LowpassCutoffFreq", 22000f);
        }
    }

    public void setMusicDisabled(float transitionTime) {
        snapshotMusicOff.TransitionTo(transitionTime);
        StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, false, transitionTime));
        StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, false, transitionTime));
    }

    public void setMusic(Music music, float transitionTime) {
        if (music == Music.Intro) {
            snapshotMusicIntro.TransitionTo(transitionTime);
            StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, false, transitionTime));
        } else if (music == Music.Game) {
            snapshotMusicGame.TransitionTo(transitionTime);
            StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, false, transitionTime));
        }
    }

    public void setMusic(Music music) {
        setMusic(music, 1f);
    }

    public void setAmbience(Ambience ambience, float transitionTime) {
        if (ambience == Ambience.Day && currentAmbience != Ambience.Day) {
            snapshotAmbienceDay.TransitionTo(transitionTime);
            StartCoroutine(PlayStopAudioSource(audiosourceBirds, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceWind, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, false, transitionTime));
            currentAmbience = Ambience.Day;
        } else if (ambience == Ambience.Night && currentAmbience != Ambience.Night) {
            snapshotAmbienceNight.TransitionTo(transitionTime);
            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceWind, true, 0f));
            StartCoroutine(PlayStopAudioSource(audiosourceBirds, false, transitionTime));
            currentAmbience = Ambience.Night;
        }
    }

    public void setAmbience(Ambience ambience) {
        setAmbience(ambience, 1f);
    }

    /// <summary>
    /// With a delay of 0 the loop is skipped, and the play or stop happens before StartCoroutine
    /// returns. Trace: setMusic(Intro, 1) queues a stop of audiosourceGameMusic after 1 s. If
    /// setMusic(Game) follows 0.5 s later, the game source is added to the set again, so the first
    /// coroutine finds it there and leaves it playing.
    /// </summary>
    IEnumerator PlayStopAudioSource(AudioSource audioSource, bool enabled, float delay) {
        if (enabled) {
            audioSourcesPlaying.Add(audioSource);
        } else {
            audioSourcesPlaying.Remove(audioSource);
        }

        float delayLeft = delay;
        while(delayLeft > 0) {
            delayLeft -= Time.deltaTime;
            yield return null;
        }

        if (enabled) {
            if (audioSourcesPlaying.Contains(audioSource) && !audioSource.isPlaying) {
                audioSource.Play();
            }
        } else {
            if (!audioSourcesPlaying.Contains(audioSource) && audioSource.isPlaying) {
                audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// The 0.01 s transition is effectively immediate. On unmute the ambience is chosen again from
    /// the time of day.
    /// </summary>
    public void setSoundsEnabled(bool enabled) {
        if (enabled) {
            audioSoundsNormal.TransitionTo(0.01f);
            setAmbience();
        } else {
            audioSoundsMute.TransitionTo(0.01f);
        }
    }

    public void setAmbience() {
        // curTime is the fraction of the day cycle that has passed. Night covers values at or
        // above duskTimeMid and at or below dawnTimeMid, so it wraps around the end of the cycle;
        // Day is everything in between. The 6 passed below is the transition time.
        float curTime = GameController.instance.sunScript.curTime / GameController.instance.sunScript.dayNightLength;

        if (curTime >= GameController.instance.sunScript.duskTimeMid || curTime <= GameController.instance.sunScript.dawnTimeMid) {
            setAmbience(Ambience.Night, 6);
        } else {
            setAmbience(Ambience.Day, 6);
        }
    }
}
