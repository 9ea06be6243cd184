/*
 * Plays every game sound through one scene-wide instance. It picks clips and audio sources set up
 * by the SFXLoader base class and applies the music and effects volumes saved in PlayerPrefs.
 * Short effects go to the first idle source in a pool, with a backup source when all are busy.
 * Three powerup loops each own a fixed slot in powerupLoopSource: activation starts a slot,
 * DeactivatePowerupBall counts balls down, and Update adds charge crackles and fades a slot out.
 * Music runs as a coroutine started by name, so it can be stopped by name before each restart or
 * fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SFXManager : SFXLoader {

    /// <summary>
    /// Holds the most recently awakened manager and is set back to null in OnDestroy, so callers
    /// can see null before Awake or after teardown.
    /// </summary>
    static SFXManager _instance = null;
    public static SFXManager instance {
        get {
            return _instance;
        }
    }

    protected int _bonusToneIndex;

    public bool playBonusLoop;

    protected override void Awake(){
        _instance = this;

        base.Awake();
    }

    void OnDestroy(){
        _instance = null;
    }

    ///// Music, SFX, or any other sounds are controlled and associated with animation in this class.
    ///// Create additional public functions below to tie audioclips with animations.

    protected float minBeatLoop = 30.0f;
    /// <summary>
    /// Front-end music loops switch after a random wait between minBeatLoop and maxBeatLoop
    /// seconds; MusicCoroutine raises max to min if it is set lower.
    /// </summary>
    protected float maxBeatLoop = 60.0f;

    /// <summary>
    /// Music fade speed in volume units per second: at 0.5, a full-volume track takes about 2
    /// seconds to fade to silence.
    /// </summary>
    protected float musicFadeFactor = 0.5f;
    /// <summary>
    /// Faster fade used before the clutch intro; at 1.0, full volume fades in about 1 second.
    /// </summary>
    protected float clutchMusicFadeFactor = 1.0f;

    protected float maxBeatVolume = 0.15f;

    /////////////////////////////////////////////////////////////

    public const float plasmaAChargeTime = 0.2f;
    /// <summary>
    /// Update plays a plasma A crackle after more than 0.2 s and a plasma B crackle after more than
    /// 0.1 s while each loop plays; the charge bursts also scale their first gap from
    /// plasmaBChargeTime.
    /// </summary>
    public const float plasmaBChargeTime = 0.1f;

    public void OnChange_MusicVolume(float value){
        // With no saved setting, the previous volume counts as full (1.0).
        float prevVal = (PlayerPrefs.HasKey(GameEngine.SettingsMusicKey))? PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey) : 1.0f;

        // Volumes are compared in tenths, so a slider move from 0.34 to 0.37 (both floor to 3)
        // changes and saves nothing.
        if(Mathf.Floor(value * 10.0f) != Mathf.Floor(prevVal * 10.0f)){
            // Any value below 0.1 floors to 0 and is treated as mute; for example 0.05 gives a
            // saved volume of exactly 0.
            if(Mathf.Floor(value * 10.0f) > 0.0f){
                musicVolume = value;

                // Moving up from a saved value of zero restarts the music coroutine, because
                // muting stopped it.
                if(prevVal == 0.0f){
                    if(UIFE.instance == null)
                        PlayFEMusic();
                    else if(UIGame.instance == null)
                        PlayGameMusic();
                }
            }
            else {
                // Muting stops the coroutine by name as well as the source, so the loop picker
                // cannot start a new track while muted.
                musicVolume = 0.0f;
                StopCoroutine("MusicCoroutine");
                musicSource.Stop();
            }

            musicSource.volume = musicVolume;

            // Only the stored value is persisted: either the slider value or 0 when muted.
            PlayerPrefs.SetFloat(GameEngine.SettingsMusicKey, musicVolume);
        }
    }

    public void OnChange_SfxVolume(float value){
        float prevVal = (PlayerPrefs.HasKey(GameEngine.SettingsSfxKey))? PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey) : 1.0f;

        // Same tenths comparison and sub-0.1 mute rule as the music slider.
        if(Mathf.Floor(value * 10.0f) != Mathf.Floor(prevVal * 10.0f)){
            if(Mathf.Floor(value * 10.0f) > 0.0f)
                sfxVolume = value;
            else
                sfxVolume = 0.0f;

            PlayerPrefs.SetFloat(GameEngine.SettingsSfxKey, sfxVolume);

            // The new volume is pushed to every pooled source and to the backup, bonus and
            // destination sources, so clips already playing change level at once.
            for(int i = 0; i < audioSourcePoolSize; ++i){
                audioSourcePool[i].volume = sfxVolume;
            }

            if(backupAudioSource != null)
                backupAudioSource.volume = sfxVolume;

            if(bonusSource != null)
                bonusSource.volume = sfxVolume;

            if(earthSource != null)
                earthSource.volume = sfxVolume;

            // Audible feedback at the new level: a lower setting plays Toggle0, a higher one
            // Toggle1; once muted, PlaySfx plays nothing because sfxVolume is 0.
            if(value < prevVal)
                instance.Toggle0();
            else
                instance.Toggle1();
        }
    }

    /// <summary>
    /// True only after all three loader stages report loaded.
    /// </summary>
    public bool IsLoaded(){
        return isForeverLoaded && isFELoaded && isGameLoaded;
    }

    ///// Beat Toggles

    public void Locked(){
        PlaySfx(_locked);
    }

    public void Return(){
        PlaySfx(_menuReturn);
    }

    public void Select(){
        PlaySfx(_menuSelect);
    }

    public void Toggle0(){
        PlaySfx(_toggle0);
    }

    public void Toggle1(){
        PlaySfx(_toggle1);
    }

    public void Unlock(){
        PlaySfx(_unlock);
    }

    public void UseCurrency(){
        PlaySfx(_useCurrency);
    }

    ///// Environment UI Elements

    public void DestinatoinGo(){
        PlaySfx(_destinationGo);
    }

    public void PinDrop(){
        PlaySfx(_pinPush);
    }

    public void PinLift(){
        PlaySfx(_pinPull);
    }

    public void Radar(){
        PlaySfx(_radar);
    }

    ///// Ball and Environment Collisions

    public void BallBounce(){
        PlaySfx(_ball_bounces);
    }

    public void BallHitBackboard(){
        PlaySfx(_ball_backboardHits);
    }

    public void RimHit(){
        PlaySfx(_ball_rimHits);
    }

    ///// Powerup Charge Events

    public void FreezeTimeShatter(){
        PlaySfx(_expireFreezeTime);
    }

    public void PlasmaAChargeSingle(){
        PlaySfx(_plasmaACharges[Mathf.FloorToInt((_plasmaACharges.Length - 1) * Random.value)]);
    }

    public void PlasmaACharge(){
        StartCoroutine(PlasmaAChargeCoroutine());
    }

    public IEnumerator PlasmaAChargeCoroutine(){
        float chargeTime = 0.5f;
        float localTime = 0.0f;

        // Both charge bursts start with a gap of 0.5 * 0.1 = 0.05 s.
        float chargeWaitTime = chargeTime * plasmaBChargeTime;

        while(localTime < chargeTime){
            PlaySfx(_plasmaACharges[Mathf.FloorToInt((_plasmaACharges.Length - 1) * Random.value)]);
            yield return new WaitForSeconds(chargeWaitTime);

            // The gaps shrink 0.05, 0.025, 0.0125, then stay at 0.01 s, so the clicks speed up;
            // localTime adds the new, shorter gap, reaching 0.5 after about 49 clicks.
            chargeWaitTime = Mathf.Max(0.01f, chargeWaitTime * 0.5f);
            localTime += chargeWaitTime;
        }
    }

    public void PlasmaBChargeSingle(){
        PlaySfx(_plasmaBCharges[Mathf.FloorToInt((_plasmaBCharges.Length - 1) * Random.value)]);
    }

    public void PlasmaBCharge(){
        StartCoroutine(PlasmaBChargeCoroutine());
    }

    public IEnumerator PlasmaBChargeCoroutine(){
        float chargeTime = 0.5f;
        float localTime = 0.0f;

        float chargeWaitTime = chargeTime * plasmaBChargeTime;

        while(localTime < chargeTime){
            PlaySfx(_plasmaBCharges[Mathf.FloorToInt((_plasmaBCharges.Length - 1) * Random.value)]);
            yield return new WaitForSeconds(chargeWaitTime);

            chargeWaitTime = Mathf.Max(0.01f, chargeWaitTime * 0.5f);
            localTime += chargeWaitTime;
        }
    }

    public void ClutchIntro(){
        StartCoroutine(ClutchIntroCoroutine());
    }

    /// <summary>
    /// Set true to make Update fade the matching powerup loop out; PlayPowerupLoop clears them and
    /// DeactivatePowerupBall or ClutchIntroCoroutine sets them.
    /// </summary>
    bool fadeOutPlasmaALoop;
    bool fadeOutPlasmaBLoop;
    bool fadeOutSmokeLoop;

    IEnumerator ClutchIntroCoroutine(){
        // All three powerup loops start fading in Update while the music fades here.
        fadeOutPlasmaALoop = true;
        fadeOutPlasmaBLoop = true;
        fadeOutSmokeLoop = true;

        // The music is lowered each frame until it reaches zero, then stopped, and only after that
        // does the clutch intro sting play.
        while(musicSource.volume > 0.0f){
            musicSource.volume -= Time.smoothDeltaTime * clutchMusicFadeFactor;
            yield return 0;
        }

        musicSource.Stop();

        PlaySfx(_clutchIntro);
    }

    public void ClutchEarned(){
        PlaySfx(_clutchEarned);
    }

    ///// Powerup Activation Events

    public void ActivateExtraBall(){
        PlaySfx(_activateExtraBall);
    }

    public void ActivateFreezeTime(){
        PlaySfx(_activateFreezeTime);
    }

    public void ActivateCurrencyBall(){
        PlaySfx(_activateCurrencyBall);
    }

    public void ActivateHoopSize(){
        PlaySfx(_activateHoopSize);
    }

    public void ActivateMagnet(){
        PlaySfx(_activateMagnet);
    }

    public void ActivateMultiball(){
        PlaySfx(_activateMultiball);
    }

    public void ActivatePlasmaA(){
        PlaySfx(_activatePlasmaA);

        PlayPowerupLoop(_plasmaALoop);
    }

    public void ActivatePlasmaB(){
        PlaySfx(_activatePlasmaB);

        PlayPowerupLoop(_plasmaBLoop);
    }

    public void ActivateSmokeBall(){
        PlaySfx(_activateSmokeBall);

        PlayPowerupLoop(_smokeBallLoop);
    }

    public void ExpireHoopSize(){
        PlaySfx(_expireHoopSize);
    }

    public void ReleaseStandard(){
        PlaySfx(_ball_releases);
    }

    ///// Powerup Release/Shoot Events

    public void ReleaseBurningUp(){
        PlaySfx(_releaseOnFire);
    }

    public void ReleaseFreezeTime(){
        PlaySfx(_releaseFreezeTime);
    }

    public void ReleaseCurrencyBall(){
        PlaySfx(_releaseCurrencyBall);
    }

    public void ReleaseMagnet(){
        PlaySfx(_releaseMagnet);
    }

    public void ReleaseMultiball(){
        PlaySfx(_releaseMultiball);
    }

    public void ReleaseOnFire(){
        PlaySfx(_releaseOnFire);
    }

    public void ReleasePlasmaA(){
        PlaySfx(_releasePlasmaA);
    }

    public void ReleasePlasmaB(){
        PlaySfx(_releasePlasmaB);
    }

    public void ReleaseSmokeBall(){
        PlaySfx(_releaseSmokeBall);
    }

    ///// Swish Events

    public void Swish(){
        // The swish clip grows with the streak but is capped at the last one; for example 5
        // consecutive baskets with 4 clips selects index 3.
        if(debug_disableAudio == false)
            PlaySfx(_swishesStandard[Mathf.Min(Game.instance.consecutiveBaskets, _swishesStandard.Length - 1)]);
    }

    public void SwishPerfect(){
        if(debug_disableAudio == false)
            PlaySfx(_swishesPerfect[Mathf.Min(Game.instance.consecutiveBaskets, _swishesPerfect.Length - 1)]);
    }

    public void SwishFreezeTime(){
        PlaySfx(_swishFreezeTime);
    }

    public void SwishCurrencyBall(){
        PlaySfx(_swishCurrencyBall);
    }

    public void SwishLarge(){
        PlaySfx(_swishLarge);
    }

    public void SwishMagnet(){
        PlaySfx(_swishMagnet);
    }

    public void SwishMultiball(){
        PlaySfx(_swishMultiball);
    }

    public void SwishOnFire(){
        PlaySfx(_swishOnFire);
    }

    public void SwishPlasmaA(){
        PlaySfx(_swishPlasmaA);
    }

    public void SwishPlasmaB(){
        PlaySfx(_swishPlasmaB);
    }

    public void SwishSmokeBall(){
        PlaySfx(_swishSmokeBall);
    }

    ///// Bonus Box Events

    public void BonusBox_Loop(){
        if(debug_disableAudio == false){
            // The bonus loop uses its own bonusSource, so it never takes a pooled source and can
            // be stopped separately.
            bonusSource.clip = _bonusLoop;
            bonusSource.volume = sfxVolume;
            bonusSource.loop = true;
            bonusSource.Play();
        }
    }

    public void StopBonusLoop(){
        if(debug_disableAudio == false){
            // Stops only when the bonus loop is the current clip, leaving any other clip on
            // bonusSource playing.
            if(bonusSource.clip == _bonusLoop){
                bonusSource.Stop();
            }

            bonusSource.loop = false;
        }
    }

    public void Buzzer(){
        PlaySfx(_buzzer);
    }

    ///// Money and Treasure Events

    public void ThreePointMoneyBall(){
        PlaySfx(_threePointMoneyBall);
    }

    ///// Time Events

    public void TimerCountdown(){
        PlaySfx(_timerCountdown);
    }

    public void GameCountdown(){
        PlaySfx(_gameCountdown);
    }

    public void GameStart(){
        PlaySfx(_gameStart);
    }

    ///// Time Scale Events

    public void TimeScale_Slow(){
        PlaySfx(_timeScale_slow);
    }

    public void TimeScale_Resume(){
        PlaySfx(_timeScale_resume);
    }

    ///// Crowd Events

    public void Cheer(){
        PlaySfx(_cheer);
    }

    public void HeartBeat(){
        // The flag must be set before the coroutine starts, because its loop runs only while the
        // flag is true; StopHeartBeat clears it.
        playHeartBeat = true;
        StartCoroutine(HeartBeatCoroutine());
    }

    bool playHeartBeat = false;

    int activePlasmaABalls = 0;
    int activePlasmaBBalls = 0;
    int activeSmokeBalls = 0;

    public IEnumerator HeartBeatCoroutine(){
        float heartBeatPace = 1.0f;
        float nextHeartBeatTime = Time.time;

        while(playHeartBeat){
            // Checked every frame, so a beat plays at once and then once per heartBeatPace seconds
            // (1 s).
            if(nextHeartBeatTime <= Time.time){
                PlaySfx(_heartBeat);
                nextHeartBeatTime = Time.time + heartBeatPace;
            }

            yield return 0;
        }
    }

    public void StopHeartBeat(){
        playHeartBeat = false;
    }

    ///// Bonus Events

    public void BonusBox_LvlUp(){
        PlaySfx(_bonusLvlUp);
    }

    public void BonusBox_MaxLvl(){
        PlaySfx(_bonusMaxLvl);
    }

    public void BonusBox_Miss(){
        PlaySfx(_bonusMiss);
    }

    public void BonusBox_Score(){
        PlaySfx(_bonusScore);
    }

    ///// Helper Functions

    ///// SFX Helper Methods

    void PlaySfx(AudioClip[] clips, float volume = 1.0f){
        // With integer arguments Random.Range excludes the upper bound, so every clip in the array
        // can be chosen.
        if(debug_disableAudio == false)
            PlaySfx(clips[Random.Range(0, clips.Length)], volume);
    }

    void PlaySfx(AudioClip clip, float volume = 1.0f){
        // Nothing plays when effects are muted, which also keeps the pool free.
        if(debug_disableAudio == false && sfxVolume > 0.0f){
            bool foundSource = false;

            // Uses the first idle pooled source; the loop flag is cleared because a source may
            // last have held a looping clip.
            for(int i = 0; i < audioSourcePoolSize; ++i){
                if(audioSourcePool[i].isPlaying == false){
                    audioSourcePool[i].loop = false;
                    audioSourcePool[i].clip = clip;
                    audioSourcePool[i].volume = volume * sfxVolume;
                    audioSourcePool[i].Play();

                    foundSource = true;
                    break;
                }
            }

            // If all AudioSources are occupied, load it into the "backup" source.
            if(foundSource == false){
                // An idle backup source with a full-volume request gets the clip as its main clip;
                // otherwise PlayOneShot layers the clip over whatever the backup is already
                // playing.
                if(backupAudioSource.isPlaying == false && volume == 1.0f){
                    backupAudioSource.loop = false;
                    backupAudioSource.clip = clip;
                    backupAudioSource.volume = volume * sfxVolume;
                    backupAudioSource.Play();
                }
                else {
                    backupAudioSource.PlayOneShot(clip, volume * sfxVolume);
                }
            }
        }
    }



    ///// Powerup Loop Helper Methods

    void PlayPowerupLoop(AudioClip clip, float volume = 1.0f){
        if(debug_disableAudio == false){
            int sourceIndex = -1;

            // Each loop clip maps to a fixed slot (A 0, B 1, smoke 2), resets its active-ball
            // count to 3 and cancels a pending fade; DeactivatePowerupBall must count down from
            // this same 3.
            if(clip == _plasmaALoop){
                activePlasmaABalls = 3;

                sourceIndex = 0;

                fadeOutPlasmaALoop = false;
            }
            else if(clip == _plasmaBLoop){
                activePlasmaBBalls = 3;

                sourceIndex = 1;

                fadeOutPlasmaBLoop = false;
            }
            else if(clip == _smokeBallLoop){
                activeSmokeBalls = 3;

                sourceIndex = 2;

                fadeOutSmokeLoop = false;
            }

            // Clips that match none of the three loops are ignored.
            if(sourceIndex != -1){
                powerupLoopSource[sourceIndex].clip = clip;
                powerupLoopSource[sourceIndex].volume = volume * sfxVolume;
                powerupLoopSource[sourceIndex].Play();
            }
        }
    }

    /// <summary>
    /// These slot numbers must match the literal 0, 1 and 2 used in PlayPowerupLoop and
    /// DeactivatePowerupBall.
    /// </summary>
    protected int plasmaALoopIndex = 0;
    protected int plasmaBLoopIndex = 1;
    protected int smokeBallLoopIndex = 2;

    void Update(){
        // Fading lowers the loop by about 1 volume unit per second and stops it at zero, so a slot
        // at sfxVolume 0.6 goes silent in about 0.6 s.
        if(powerupLoopSource[plasmaALoopIndex].isPlaying){
            if(fadeOutPlasmaALoop){
                powerupLoopSource[plasmaALoopIndex].volume -= Time.smoothDeltaTime;

                if(powerupLoopSource[plasmaALoopIndex].volume <= 0.0f){
                    powerupLoopSource[plasmaALoopIndex].Stop();
                }
            }
            else {
                // While the plasma A loop plays without fading, a random crackle plays each time
                // the timer passes plasmaAChargeTime, then the timer restarts.
                _plasmaATimer += Time.smoothDeltaTime;

                if(_plasmaATimer > plasmaAChargeTime){
                    instance.PlasmaAChargeSingle();

                    _plasmaATimer = 0.0f;
                }
            }
        }

        if(powerupLoopSource[plasmaBLoopIndex].isPlaying){
            if(fadeOutPlasmaBLoop){
                powerupLoopSource[plasmaBLoopIndex].volume -= Time.smoothDeltaTime;

                if(powerupLoopSource[plasmaBLoopIndex].volume <= 0.0f){
                    powerupLoopSource[plasmaBLoopIndex].Stop();
                }
            }
            else {
                _plasmaBTimer += Time.smoothDeltaTime;

                if(_plasmaBTimer > plasmaBChargeTime){
                    instance.PlasmaBChargeSingle();

                    _plasmaBTimer = 0.0f;
                }
            }
        }

        // The smoke loop only fades; it has no crackle timer.
        if(powerupLoopSource[smokeBallLoopIndex].isPlaying){
            if(fadeOutSmokeLoop){
                powerupLoopSource[smokeBallLoopIndex].volume -= Time.smoothDeltaTime;

                if(powerupLoopSource[smokeBallLoopIndex].volume <= 0.0f){
                    powerupLoopSource[smokeBallLoopIndex].Stop();
                }
            }
        }
    }

    float _plasmaATimer;
    float _plasmaBTimer;

    public void DeactivatePowerupBall(Basketball.BALL_TYPE type){
        int remainingBalls = -1;
        int sourceIndex = -1;

        switch(type){
            case Basketball.BALL_TYPE.PLASMA_A:
                // Each call counts one ball of that type off; after activation sets 3, three calls
                // give 2, 1, 0 and the third starts the fade.
                remainingBalls = --activePlasmaABalls;
                sourceIndex = 0;

                break;
            case Basketball.BALL_TYPE.PLASMA_B:
                remainingBalls = --activePlasmaBBalls;
                sourceIndex = 1;

                break;
            case Basketball.BALL_TYPE.SMOKE_BALL:
                remainingBalls = --activeSmokeBalls;
                sourceIndex = 2;

                break;
        }

        // Other ball types leave sourceIndex at -1 and change nothing; counts at or below zero
        // keep requesting a fade.
        if(sourceIndex >= 0 && remainingBalls <= 0){
            switch(sourceIndex){
                case 0:
                    fadeOutPlasmaALoop = true;

                    break;
                case 1:
                    fadeOutPlasmaBLoop = true;

                    break;
                case 2:
                    fadeOutSmokeLoop = true;

                    break;
            }
        }
    }

    /// <summary>
    /// Stops a slot at once, with no fade; sourceIndex must be 0, 1 or 2.
    /// </summary>
    public void StopPowerupLoop(int sourceIndex){
        powerupLoopSource[sourceIndex].Stop();
    }

    /// Music Helper Methods

    public void PlayFEMusic(){
        // Both music entry points restart the same coroutine, which picks front-end or game music
        // from whichever UI instance exists; starting by name is what lets StopCoroutine by name
        // end it.
        StopCoroutine("MusicCoroutine");
        StartCoroutine("MusicCoroutine");
    }

    public void PlayGameMusic(){
        StopCoroutine("MusicCoroutine");
        StartCoroutine("MusicCoroutine");
    }

    public void PlayGameOverMusic(){
        PlaySfx(_gameOver);
    }

    IEnumerator MusicCoroutine(){
        // With music muted the coroutine ends at once and nothing is queued.
        if(musicVolume == 0.0f)
            yield break;

        int lastBeatIndex = -1;
        int nextBeatIndex = 0;

        yield return 0;

        if(UIFE.instance != null){
            while(_feLoops != null){
                nextBeatIndex = Random.Range(0, _feLoops.Length);

                // With more than one loop, the draw repeats until it differs from the last track,
                // so the same loop never plays twice in a row.
                while(_feLoops.Length > 1 && nextBeatIndex == lastBeatIndex){
                    nextBeatIndex = Random.Range(0, _feLoops.Length);
                }

                lastBeatIndex = nextBeatIndex;



                // A playing different clip is faded at musicFadeFactor before the switch; the new
                // loop then starts at full musicVolume.
                if(musicSource.isPlaying && musicSource.clip != _feLoops[nextBeatIndex]){
                    while(musicSource.isPlaying && musicSource.volume > 0.0f){
                        musicSource.volume -= Time.smoothDeltaTime * musicFadeFactor;
                        yield return 0;
                    }
                }

                musicSource.clip = _feLoops[nextBeatIndex];
                musicSource.loop = true;
                musicSource.volume = musicVolume;
                musicSource.Play();

                if(_feLoops.Length > 1){
                    // Example: with min 30 and max 60, Random.value 0.5 gives a 45-second wait
                    // before the next track is picked.
                    maxBeatLoop = maxBeatLoop > minBeatLoop ? maxBeatLoop : minBeatLoop;
                    float randomWait = minBeatLoop + (maxBeatLoop - minBeatLoop) * Random.value;

                    yield return new WaitForSeconds(randomWait);
                }
                else {
                    // With a single loop, the coroutine keeps yielding each frame and never picks
                    // another track.
                    while(_feLoops.Length == 1)
                        yield return 0;
                }
            } // EOWhile
        }
        else if(UIGame.instance != null){
            AudioClip localMusic;
            // Each environment maps to one track; practice court and any unlisted environment use
            // the practice-court music.
            switch(LoadManager.instance.myEnvironment){
                case LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS:
                    localMusic = _musicNetherlands;
                    break;
                case LoadManager.ENVIRONMENT.SE_ASIA:
                    localMusic = _musicSEAsia;
                    break;
                case LoadManager.ENVIRONMENT.USA_WESTCOAST:
                    localMusic = _musicUSA;
                    break;
                case LoadManager.ENVIRONMENT.PRACTICE_COURT:
                default:
                    localMusic = _musicPracticeCourt;
                    break;
            }

            // Only a different clip is faded out first; the same clip already playing is left
            // running.
            if(musicSource.isPlaying && musicSource.clip != localMusic){
                while(musicSource.isPlaying && musicSource.volume > 0.0f){
                    musicSource.volume -= Time.smoothDeltaTime * musicFadeFactor;
                    yield return 0;
                }
            }

            // Restarts only when the wanted track is not already playing, so re-entering the game
            // scene keeps the track continuous.
            if(!(musicSource.isPlaying && musicSource.clip == localMusic)){
                musicSource.clip = localMusic;
                musicSource.loop = true;
                musicSource.volume = musicVolume;
                musicSource.Play();
            }
        }
    }

    public void StopMusic(){
        // The looping coroutine is stopped first so it cannot start a new track during the fade.
        StopCoroutine("MusicCoroutine");

        StartCoroutine(FadeMusicCoroutine());
    }

    IEnumerator FadeMusicCoroutine(){
        // Fades at musicFadeFactor per second, then stops the source.
        while(musicSource.volume > 0.0f){
            musicSource.volume -= Time.smoothDeltaTime * musicFadeFactor;
            yield return 0;
        }

        musicSource.Stop();
    }

    public bool IsMusicFadedOut(){
        // True when no clip is assigned or the music volume has reached zero, for example after
        // FadeMusicCoroutine finishes.
        return musicSource.clip == null || musicSource.volume <= 0.0f;
    }

    ///// Destination Loop Methods

    public void PlayDestinationLoop(){
        // Does nothing when already playing; the Earth clip is assigned only if the source has no
        // clip yet.
        if(debug_disableAudio == false && !earthSource.isPlaying){
            if(earthSource.clip == null){
                earthSource.clip = _universeEarth;
            }

            earthSource.loop = true;

            earthSource.Play();
        }
    }

    public void SetDestinationLoopVolume(float volume){
        if(debug_disableAudio == false){
            // Volume is 0.01 + volume * sfxVolume, clamped to 0..1; for example 0.5 with sfxVolume
            // 0.8 gives 0.41, and muted effects give 0.
            earthSource.volume = (sfxVolume > 0.0f)? Mathf.Clamp01(0.01f + volume * sfxVolume) : 0.0f;

            // Pitch follows the volume from 0.5 up to 1.0, so 0.41 gives a pitch of 0.705.
            earthSource.pitch = 0.5f + earthSource.volume * 0.5f;
        }
    }

    public void StopDestinationLoop(){
        if(debug_disableAudio == false){
            earthSource.Stop();
        }
    }
}
