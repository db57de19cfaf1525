 /*
  * Plays music and sound effects through one persistent object that holds a pool of effect sources
  * plus dedicated game and lobby music sources. The Instance getter finds or creates the object
  * and runs Init once. That must happen before any other member is used, since the sources are
  * created there. Effects take the first idle pool source, music is routed by clip, and
  * cross-fades and pitch changes run as tweens on the two music sources. Mute calls also reach
  * audio sources on the player and fuel objects.
  */
 using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QUADETRA.QUADETRALogger;
using DG.Tweening;

public class SoundManager : MonoBehaviour {
  #region Public Variables
  public AudioClip backgroundMusic;
  public AudioClip lobbyMusic;

  public AudioClip electrifySE;
  public AudioClip explosionSE;
  public AudioClip burnSE;
  public AudioClip suckSE;
  public AudioClip lazerSE;
  public AudioClip flyingastroidSE;
  public AudioClip rocketSE;
  public AudioClip smallExplosionSE;
  public AudioClip coinSE;
  public AudioClip heartSE;
  public AudioClip fuelSE;
  public AudioClip buttonMenu;
  public AudioClip buttonMenu2;
  public AudioClip buyShop;
  public AudioClip swipeShop;
  public AudioClip errorShop;
  public AudioClip highscoreSE;
  public AudioClip magnetSE;
  public AudioClip shrinkSE;
  public AudioClip slowmoSE;
  public AudioClip continueTextSE;
  public AudioClip countdownSE;
  #endregion

  #region Public Properties
  public AudioSource MusicAudioSource { get; set; }

  public AudioSource LobbyAudioSource { get; set; }

  /// <summary>
  /// Init runs once, on the first access that finds _instance unset, whether the object was found
  /// in the scene or created. A scene object never reached through this getter is not initialised.
  /// </summary>
  public static SoundManager Instance {
    get {
      if (_instance == null) {
        _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

        if (_instance == null) {
          GameObject container = new GameObject("_soundmanager");
          DontDestroyOnLoad(container);
          _instance = container.AddComponent<SoundManager>();
        }

        _instance.Init();
      }

      return _instance;
    }
  }
  #endregion

  #region Private Variables
  private List<AudioSource> staticAudioSourcesList;

  private bool doFadeAudioListener = false;
  #endregion

  #region Private Functions
  private static SoundManager _instance;

  /// <summary>
  /// Initiates all audio components when the instance is called
  /// </summary>
  private void Init() {
    gameObject.AddComponent<AudioListener>();
    //Initiate 20 Audio Sources in this object
    for (int i = 0; i < 20; i++) {
      gameObject.AddComponent<AudioSource>();
    }

    //Create a list of those Audio Sources for easier access
    staticAudioSourcesList = new List<AudioSource>();
    // GetComponents returns every AudioSource on the object, including any it already had, so the
    // pool holds at least these 20.
    foreach (AudioSource audioSources in gameObject.GetComponents<AudioSource>()) {
      staticAudioSourcesList.Add(audioSources);
    }

    // The two music sources are added after the pool is collected, so PlaySound and the loops over
    // the pool never touch them.
    MusicAudioSource = gameObject.AddComponent<AudioSource>();
    LobbyAudioSource = gameObject.AddComponent<AudioSource>();

    // Music starts silent; PlayBG or a fade sets the audible volume.
    MusicAudioSource.volume = 0f;
    LobbyAudioSource.volume = 0f;

    doFadeAudioListener = true;
  }

  #region BackgroundSoundManagement
  public void PlayBG(AudioClip track, float volume = 1f) {
    // Routing compares clip references, so any clip other than these two fields is ignored.
    if (track == lobbyMusic) {
      InternalPlay(LobbyAudioSource, track, volume, true);
    }

    if (track == backgroundMusic) {
      InternalPlay(MusicAudioSource, track, volume, true);
    }
  }

  public void SlowDownBG() {
    // Pitch is tweened to 0.75 over one second; SpeedUpBG tweens it back to 1 over one second.
    MusicAudioSource.DOPitch(0.75f, 1f);
  }

  public void SpeedUpBG(float time) {
    MusicAudioSource.DOPitch(1.0f, 1f);
  }

  public void TransitionBG(AudioClip track) {
    // Cross-fades only when the other music source is playing. Running tweens on both sources are
    // killed so they don't fight the new fades. The target starts at volume 0 and rises to 0.8,
    // while the old source fades to 0 and is stopped when that fade completes. The fade to the
    // lobby takes 3 seconds and the fade back to the game takes 1 second.
    if ((track == lobbyMusic) && MusicAudioSource.isPlaying) {
      if (DOTween.IsTweening(MusicAudioSource)) {
        DOTween.Kill(MusicAudioSource);
      }
      if (DOTween.IsTweening(LobbyAudioSource)) {
        DOTween.Kill(LobbyAudioSource);
      }
      PlayBG(track, 0f);
      LobbyAudioSource.DOFade(0.8f, 3f).SetEase(Ease.Linear);
      MusicAudioSource.DOFade(0.0f, 3f).SetEase(Ease.Linear).OnComplete(() => {
        StopAudioSource(MusicAudioSource);
      });
    }
    if ((track == backgroundMusic) && LobbyAudioSource.isPlaying) {
      if (DOTween.IsTweening(MusicAudioSource)) {
        DOTween.Kill(MusicAudioSource);
      }
      if (DOTween.IsTweening(LobbyAudioSource)) {
        DOTween.Kill(LobbyAudioSource);
      }
      PlayBG(track, 0f);
      MusicAudioSource.DOFade(0.8f, 1f).SetEase(Ease.Linear);
      LobbyAudioSource.DOFade(0.0f, 1f).SetEase(Ease.Linear).OnComplete(() => {
        StopAudioSource(LobbyAudioSource);
      });
    }
  }

  private void StopAudioSource(AudioSource audioSourceToStop) {
    audioSourceToStop.Stop();
  }

  private void UpdateBGPitch(float value) {
    MusicAudioSource.pitch = value;
  }

  public void ResetMusicBGPitch() {
    MusicAudioSource.pitch = 1f;
  }
  #endregion

  /// <summary>
  /// Plays the sound track with a specified volume on the first
  /// Audio Source that is not playing. If all Audio Sources are
  /// playing the track is not played.
  /// </summary>
  /// <param name="track">Track.</param>
  /// <param name="volume">Volume.</param>
  public void PlaySound(AudioClip track, float volume = 1f, float delay = 0f, System.Action actionOnComplete = null) {
    AudioSource _nextAudioSource = null;

    foreach (AudioSource audio in staticAudioSourcesList) {
      // The first idle source in list order is reused, so a source that is still playing is never
      // cut off.
      if (!audio.isPlaying) {
        _nextAudioSource = audio;
        InternalPlay(_nextAudioSource, track, volume, false, delay, actionOnComplete);
        break;
      }
    }
  }

  public void PlayLoopSound(AudioClip track, float volume = 1f, float delay = 0f, System.Action actionOnComplete = null) {
    AudioSource _nextAudioSource = null;

    foreach (AudioSource audio in staticAudioSourcesList) {
      if (!audio.isPlaying) {
        _nextAudioSource = audio;
        InternalPlay(_nextAudioSource, track, volume, true, delay, actionOnComplete);
        break;
      }
    }
  }

  public void StopBGLoop() {
    if (MusicAudioSource.isPlaying) {
      MusicAudioSource.Stop();
    }
  }

  /// <summary>
  /// Only looping sources are stopped, so one-shot effects finish; the music sources are outside
  /// the pool and unaffected.
  /// </summary>
  public void StopSoundLoop() {
    foreach (AudioSource audio in staticAudioSourcesList) {
      if (audio.isPlaying && audio.loop) {
        audio.Stop();
      }
    }
  }

  public void SetMusicForInit(bool isOn) {
    MusicAudioSource.mute = isOn;
    LobbyAudioSource.mute = isOn;
  }

  /// <summary>
  /// Sets mute directly to the argument, where true mutes, unlike MuteSFX, which toggles.
  /// </summary>
  public void SetSFXForInit(bool isOn) {
    foreach (AudioSource audio in staticAudioSourcesList) {
      audio.mute = isOn;
    }

    foreach (AudioSource audio in MonoSingleton<GameManager>.instance.tomController.GetComponents<AudioSource>()) {
      audio.mute = isOn;
    }

    MonoSingleton<FuelManager>.instance.GetComponent<AudioSource>().mute = isOn;
  }

  public bool MuteMusic() {
    MusicAudioSource.mute = !MusicAudioSource.mute;
    LobbyAudioSource.mute = !LobbyAudioSource.mute;

    return MusicAudioSource.mute;
  }

  public bool MuteSFX() {
    bool isMute = false;

    foreach (AudioSource audio in staticAudioSourcesList) {
      audio.mute = !audio.mute;
      // The returned value is the new state of the last pool source, since each toggle overwrites
      // it.
      isMute = audio.mute;
    }

    foreach (AudioSource audio in MonoSingleton<GameManager>.instance.tomController.GetComponents<AudioSource>()) {
      audio.mute = !audio.mute;
    }

    MonoSingleton<FuelManager>.instance.GetComponent<AudioSource>().mute = !MonoSingleton<FuelManager>.instance.GetComponent<AudioSource>().mute;

    return isMute;
  }

  private void InternalPlay(AudioSource audioSource, AudioClip track, float volume = 1, bool isLoop = false, float delay = 0, System.Action actionOnComplete = null) {
    audioSource.loop = isLoop;
    audioSource.Stop();
    audioSource.clip = track;
    audioSource.volume = volume;

    if (delay == 0) {
      audioSource.Play();
    } else {
      audioSource.PlayDelayed(delay);
    }

    if (actionOnComplete != null) {
      // The wait is the clip length counted from this call in scaled time, since WaitForSeconds
      // follows Time.timeScale, and the optional delay is not added to it.
      StartCoroutine(PlayCallbackAction(audioSource.clip.length, actionOnComplete));
    }
  }

  static IEnumerator PlayCallbackAction(float waitTime, System.Action actionOnComplete) {
    yield return new WaitForSeconds(waitTime);

    actionOnComplete();
  }
  #endregion

  void OnApplicationPause(bool pause) {
    // On resume with fading enabled, the listener volume drops to 0 and rises linearly to 1 over
    // five seconds.
    if (!pause && doFadeAudioListener) {
      AudioListener.volume = 0f;
      DOTween.To(() => AudioListener.volume,
                x => AudioListener.volume = x,
                1.0f,
                5.0f).SetEase(Ease.Linear);
      QUADETRA.QUADETRALogger.Logger.d("Resuming Audio Listener");
    }
  }

  private void UpdateAudioListenerVolume(float value) {
    AudioListener.volume = value;
  }

  private void UpdateMusicVolume(float value) {
    MusicAudioSource.volume = value;
  }

  private void UpdateLobbyVolume(float value) {
    LobbyAudioSource.volume = value;
  }

  public void PlayMenuSound() {
    PlaySound(buttonMenu2);
  }

  public void SetFadeAudioListener() {
    // Toggles rather than sets, so two calls restore the previous state; Init turns it on.
    doFadeAudioListener = !doFadeAudioListener;
  }
}
