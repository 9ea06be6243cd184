/*
 * Loads audio clips from Resources into fields in three tiers and owns the AudioSource components
 * that play them. Awake reads saved volumes, adds every pooled AudioSource to this GameObject and
 * starts the coroutine that loads the tier kept for the whole session. The FE and game tiers load
 * in coroutines that callers start with StartCoroutine. Their unload methods drop those clips and
 * empty most sources. Each load yields once per asset, and its matching flag stays false until the
 * last asset is in. Array pools pass through LoadPool and UnloadPool, which use a null field to
 * mean "not loaded".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFXLoader : MonoBehaviour
{
	#region members

	/// <summary>
	/// When true, every load coroutine and unload method skips its work, but the loaded flags still
	/// go false and back to true, and Awake still builds all the sources.
	/// </summary>
	protected bool debug_disableAudio = false;

	#region pools

	/// <summary>
	/// Fixed set of one-shot sources built in Awake. Both unload methods walk it and clear each
	/// clip except the forever clips they name.
	/// </summary>
	protected AudioSource[] audioSourcePool;
	/// <summary>
	/// Sources built in Awake with loop already on, so any clip assigned to them repeats until
	/// stopped or cleared.
	/// </summary>
	protected AudioSource[] powerupLoopSource;
	protected AudioSource backupAudioSource;
	protected AudioSource musicSource;

	/// <summary>
	/// These two exist only between a load coroutine and its unload method: LoadFEClips adds
	/// earthSource and LoadGameClips adds bonusSource, and the matching unload destroys it and sets
	/// the field to null.
	/// </summary>
	protected AudioSource earthSource;
	protected AudioSource bonusSource;

	#endregion // pools

	#region forever clips

	/// <summary>
	/// Loaded once from Awake. Neither unload method nulls these fields.
	/// </summary>
	protected AudioClip _destinationGo;
	protected AudioClip _locked;
	protected AudioClip _menuReturn;
	protected AudioClip _menuSelect;
	protected AudioClip _toggle0;
	protected AudioClip _toggle1;
	protected AudioClip _unlock;
	protected AudioClip _useCurrency;

	#endregion // forever clips

	#region FE clips

	/// <summary>
	/// Holds every asset found under the FE music folder, so its length equals that folder's asset
	/// count.
	/// </summary>
	protected AudioClip[] _feLoops;

	protected AudioClip _pinPush;
	protected AudioClip _pinPull;
	protected AudioClip _radar;
	protected AudioClip _universeEarth;

	#endregion // FE clips

	#region game clips

	/// <summary>
	/// Each LoadGameClips call fills only one of these four, chosen by the environment.
	/// UnloadGameClips nulls all four.
	/// </summary>
	protected AudioClip _musicNetherlands;
	protected AudioClip _musicPracticeCourt;
	protected AudioClip _musicSEAsia;
	protected AudioClip _musicUSA;

	/// <summary>
	/// Filled through LoadPool, so a field that is already non-null is kept as is when
	/// LoadGameClips runs again.
	/// </summary>
	protected AudioClip[] _ball_backboardHits;
	protected AudioClip[] _ball_bounces;
	protected AudioClip[] _ball_releases;
	protected AudioClip[] _ball_rimHits;
	protected AudioClip[] _swishesStandard;
	protected AudioClip[] _swishesPerfect;

	protected AudioClip _bonusLoop;
	protected AudioClip _bonusLvlUp;
	protected AudioClip _bonusMaxLvl;
	protected AudioClip _bonusMiss;
	protected AudioClip _bonusScore;

	protected AudioClip _buzzer;
	protected AudioClip _cheer;
	protected AudioClip _clutchEarned;
	protected AudioClip _clutchIntro;
	protected AudioClip _threePointMoneyBall;
	protected AudioClip _timerCountdown;
	protected AudioClip _gameCountdown;
	protected AudioClip _gameOver;
	protected AudioClip _gameStart;
	protected AudioClip _heartBeat;

	protected AudioClip _timeScale_slow;
	protected AudioClip _timeScale_resume;

	protected AudioClip _activateExtraBall;
	protected AudioClip _activateFreezeTime;
	protected AudioClip _activateCurrencyBall;
	protected AudioClip _activateHoopSize;
	protected AudioClip _activateMagnet;
	protected AudioClip _activateMultiball;
	protected AudioClip _activatePlasmaA;
	protected AudioClip _activatePlasmaB;
	protected AudioClip _activateSmokeBall;

	protected AudioClip _expireFreezeTime;
	protected AudioClip _expireHoopSize;

	protected AudioClip _releaseFreezeTime;
	protected AudioClip _releaseCurrencyBall;
	protected AudioClip _releaseMagnet;
	protected AudioClip _releaseMultiball;
	protected AudioClip _releaseOnFire;
	protected AudioClip _releasePlasmaA;
	protected AudioClip _releasePlasmaB;
	protected AudioClip _releaseSmokeBall;

	protected AudioClip _swishFreezeTime;
	protected AudioClip _swishCurrencyBall;
	protected AudioClip _swishLarge;
	protected AudioClip _swishMagnet;
	protected AudioClip _swishMultiball;
	protected AudioClip _swishOnFire;
	protected AudioClip _swishPlasmaA;
	protected AudioClip _swishPlasmaB;
	protected AudioClip _swishSmokeBall;

	protected AudioClip[] _plasmaACharges;
	protected AudioClip[] _plasmaBCharges;
	protected AudioClip _plasmaALoop;
	protected AudioClip _plasmaBLoop;
	protected AudioClip _smokeBallLoop;

	#endregion // game clips

	/// <summary>
	/// Both default to 1 and are replaced in Awake by any saved PlayerPrefs value.
	/// </summary>
	protected float musicVolume = 1f;
	protected float sfxVolume = 1f;

	/// <summary>
	/// Read only in Awake to size the source arrays. Changing them later does not resize those
	/// arrays.
	/// </summary>
	protected int audioSourcePoolSize = 30;
	protected int powerupLoopSourceSize = 3;

	/// <summary>
	/// These start true and are set false only while the matching load coroutine is running, so a
	/// caller can poll one to see when its tier has finished loading.
	/// </summary>
	protected bool isForeverLoaded = true;
	protected bool isFELoaded = true;
	protected bool isGameLoaded = true;

	#endregion // members

	#region resource loading

	/// <summary>
	/// Runs before the loads. The source arrays must exist here because both unload methods index
	/// them without null checks.
	/// </summary>
	protected virtual void Awake()
	{
		// The HasKey checks make a missing setting fall back to full volume (1) instead of
		// GetFloat's default of 0.
		musicVolume = PlayerPrefs.HasKey(GameEngine.SettingsMusicKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsMusicKey) : 1f;
		sfxVolume = PlayerPrefs.HasKey(GameEngine.SettingsSfxKey) ? PlayerPrefs.GetFloat(GameEngine.SettingsSfxKey) : 1f;

		GameObject go = this.gameObject;

		audioSourcePool = new AudioSource[audioSourcePoolSize];
		for (int i = 0; i < audioSourcePoolSize; i++)
		{
			// All sources sit on this same GameObject, so destroying the GameObject removes every
			// one of them.
			audioSourcePool[i] = go.AddComponent<AudioSource>();
		}

		powerupLoopSource = new AudioSource[powerupLoopSourceSize];
		for (int i = 0; i < powerupLoopSourceSize; i++)
		{
			powerupLoopSource[i] = go.AddComponent<AudioSource>();
			powerupLoopSource[i].loop = true;
		}

		backupAudioSource = go.AddComponent<AudioSource>();
		musicSource = go.AddComponent<AudioSource>();

		// The forever clips arrive over the next eight end-of-frame waits. Until then
		// isForeverLoaded is false and those clip fields may still be null.
		StartCoroutine(LoadForeverClips());
	}

	/// <summary>
	/// Loads one asset or folder per step and yields after each. That makes 57 end-of-frame waits,
	/// which spreads the disk work over roughly that many frames instead of stalling one frame.
	/// </summary>
	public IEnumerator LoadGameClips()
	{
		isGameLoaded = false;
		
		if (!debug_disableAudio)
		{
			// A new component is added on each call. UnloadGameClips destroys the one this field
			// points to.
			bonusSource = this.gameObject.AddComponent<AudioSource>();

			// Exactly one music track is loaded. Any environment other than the three named ones
			// falls through to the practice-court track.
			if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS)
			{
				// The "as" cast leaves the field null if the path is missing or the asset is not
				// an AudioClip.
				_musicNetherlands = Resources.Load("Audio/Music/Game/Netherlands/Haunt") as AudioClip;
			}
			else if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.SE_ASIA)
			{
				_musicSEAsia = Resources.Load("Audio/Music/Game/SEAsia/BapBoomFap") as AudioClip;
			}
			else if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.USA_WESTCOAST)
			{
				_musicUSA = Resources.Load("Audio/Music/Game/USA/Arrybody") as AudioClip;
			}
			else
			{
				_musicPracticeCourt = Resources.Load("Audio/Music/Game/PracticeCourt/Practice") as AudioClip;
			}
			yield return new WaitForEndOfFrame();

			// The field is passed by ref because LoadPool replaces the array itself, not just its
			// contents.
			LoadPool(ref _ball_backboardHits, "Audio/Sfx/Game/Ball_BackboardHits");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _ball_bounces, "Audio/Sfx/Game/Ball_Bounces");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _ball_releases, "Audio/Sfx/Game/Ball_Releases/Standard");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _ball_rimHits, "Audio/Sfx/Game/Ball_RimHits");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _swishesStandard, "Audio/Sfx/Game/Ball_Swishes/Standard");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _swishesPerfect, "Audio/Sfx/Game/Ball_Swishes/Perfect");
			yield return new WaitForEndOfFrame();

			// The single clips from here onward follow the same pattern: a load and then one wait.
			// A missing asset only leaves its field null.
			_bonusLoop = Resources.Load("Audio/Sfx/Game/bonusBox_loop") as AudioClip;
			yield return new WaitForEndOfFrame();

			_bonusLvlUp = Resources.Load("Audio/Sfx/Game/bonusBox_lvlup") as AudioClip;
			yield return new WaitForEndOfFrame();

			_bonusMaxLvl = Resources.Load("Audio/Sfx/Game/bonusBox_maxlvl") as AudioClip;
			yield return new WaitForEndOfFrame();

			_bonusMiss = Resources.Load("Audio/Sfx/Game/bonusBox_miss") as AudioClip;
			yield return new WaitForEndOfFrame();

			_bonusScore = Resources.Load("Audio/Sfx/Game/bonusBox_score") as AudioClip;
			yield return new WaitForEndOfFrame();

			_buzzer = Resources.Load("Audio/Sfx/Game/buzzer") as AudioClip;
			yield return new WaitForEndOfFrame();

			_cheer = Resources.Load("Audio/Sfx/Game/cheer") as AudioClip;
			yield return new WaitForEndOfFrame();

			_clutchEarned = Resources.Load("Audio/Sfx/Game/clutchShotEarned") as AudioClip;
			yield return new WaitForEndOfFrame();

			_clutchIntro = Resources.Load("Audio/Sfx/Game/clutchIntro") as AudioClip;
			yield return new WaitForEndOfFrame();

			_threePointMoneyBall = Resources.Load("Audio/Sfx/Game/threePointMoneyBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			_timerCountdown = Resources.Load("Audio/Sfx/Game/timerCountdown") as AudioClip;
			yield return new WaitForEndOfFrame();

			_gameCountdown = Resources.Load("Audio/Sfx/Game/gameCountdown") as AudioClip;
			yield return new WaitForEndOfFrame();

			_gameOver = Resources.Load("Audio/Sfx/Game/gameOver") as AudioClip;
			yield return new WaitForEndOfFrame();

			_gameStart = Resources.Load("Audio/Sfx/Game/gameStart") as AudioClip;
			yield return new WaitForEndOfFrame();

			_heartBeat = Resources.Load("Audio/Sfx/Game/heartbeat") as AudioClip;
			yield return new WaitForEndOfFrame();

			_timeScale_slow = Resources.Load("Audio/Sfx/Game/slowTime") as AudioClip;
			yield return new WaitForEndOfFrame();

			_timeScale_resume = Resources.Load("Audio/Sfx/Game/slowTimeResume") as AudioClip;
			yield return new WaitForEndOfFrame();

			#region ball skills

			_activateExtraBall = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_extraBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateFreezeTime = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_freezeTime") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateCurrencyBall = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_currencyBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateHoopSize = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_hoopSize") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateMagnet = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_magnet") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateMultiball = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_multiball") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activatePlasmaA = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_plasmaA") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activatePlasmaB = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_plasmaB") as AudioClip;
			yield return new WaitForEndOfFrame();

			_activateSmokeBall = Resources.Load("Audio/Sfx/Game/PowerupActivate/activate_smokeBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			#endregion // ball skills

			#region time and hoop

			_expireFreezeTime = Resources.Load("Audio/Sfx/Game/PowerupExpire/expire_freezeTime") as AudioClip;
			yield return new WaitForEndOfFrame();

			_expireHoopSize = Resources.Load("Audio/Sfx/Game/PowerupExpire/expire_hoopSize") as AudioClip;
			yield return new WaitForEndOfFrame();

			#endregion // time and hoop

			#region release

			_releaseFreezeTime = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_freezeTime") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releaseCurrencyBall = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_currencyBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releaseMagnet = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_magnet") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releaseMultiball = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_multiball") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releaseOnFire = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_onfire") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releasePlasmaA = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_plasmaA") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releasePlasmaB = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_plasmaB") as AudioClip;
			yield return new WaitForEndOfFrame();

			_releaseSmokeBall = Resources.Load("Audio/Sfx/Game/Ball_Releases/Special/release_smokeBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			#endregion // release

			#region swish

			_swishFreezeTime = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_freezeTime") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishCurrencyBall = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_currencyBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishLarge = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_large") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishMagnet = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_magnet") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishMultiball = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_multiball") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishOnFire = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_onfire") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishPlasmaA = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_plasmaA") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishPlasmaB = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_plasmaB") as AudioClip;
			yield return new WaitForEndOfFrame();

			_swishSmokeBall = Resources.Load("Audio/Sfx/Game/Ball_Swishes/Special/swish_smokeBall") as AudioClip;
			yield return new WaitForEndOfFrame();

			#endregion // swish

			#region ongoing skills

			// The charge arrays are folder pools, like the ball sounds. The loops below are single
			// clips.
			LoadPool(ref _plasmaACharges, "Audio/Sfx/Game/PowerupOngoing/PlasmaACharges");
			yield return new WaitForEndOfFrame();

			LoadPool(ref _plasmaBCharges, "Audio/Sfx/Game/PowerupOngoing/PlasmaBCharges");
			yield return new WaitForEndOfFrame();

			_plasmaALoop = Resources.Load("Audio/Sfx/Game/PowerupOngoing/plasmaALoop") as AudioClip;
			yield return new WaitForEndOfFrame();

			_plasmaBLoop = Resources.Load("Audio/Sfx/Game/PowerupOngoing/plasmaBLoop") as AudioClip;
			yield return new WaitForEndOfFrame();

			_smokeBallLoop = Resources.Load("Audio/Sfx/Game/PowerupOngoing/smokeBallLoop") as AudioClip;
			yield return new WaitForEndOfFrame();

			#endregion // ongoing skills
		}

		// This is reached even when audio is disabled, so the flag returns to true whether or not
		// anything was loaded.
		isGameLoaded = true;
	}

	/// <summary>
	/// Drops the references this component holds for the game tier and empties the sources that may
	/// still hold those clips. It does not stop playback or call any Resources unload.
	/// </summary>
	public void UnloadGameClips()
	{
		if (!debug_disableAudio)
		{
			Destroy(bonusSource);
			bonusSource = null;

			for (int i = 0; i < audioSourcePool.Length; i++)
			{
				// A pool source holding _menuSelect keeps it. Every other pool source is emptied,
				// including one holding another forever clip.
				if (audioSourcePool[i].clip != _menuSelect)
				{
					audioSourcePool[i].clip = null;
				}
			}
			// All looping sources are cleared, whatever clip they hold.
			for (int i = 0; i < powerupLoopSourceSize; i++)
			{
				powerupLoopSource[i].clip = null;
			}
			// The backup and music sources are cleared unconditionally, even if they hold a
			// forever or FE clip.
			backupAudioSource.clip = null;
			musicSource.clip = null;

			// All four fields are nulled, because only the environment at load time says which one
			// was set.
			_musicNetherlands = null;
			_musicPracticeCourt = null;
			_musicSEAsia = null;
			_musicUSA = null;

			// After UnloadPool a field is null, so the next LoadGameClips reloads that folder
			// through LoadPool.
			UnloadPool(ref _ball_backboardHits);
			UnloadPool(ref _ball_bounces);
			UnloadPool(ref _ball_releases);
			UnloadPool(ref _ball_rimHits);
			UnloadPool(ref _swishesStandard);
			UnloadPool(ref _swishesPerfect);

			_bonusLoop = null;
			_bonusLvlUp = null;
			_bonusMaxLvl = null;
			_bonusMiss = null;
			_bonusScore = null;

			_buzzer = null;
			_clutchEarned = null;
			_clutchIntro = null;
			_threePointMoneyBall = null;
			_timerCountdown = null;
			_gameCountdown = null;
			_gameOver = null;
			_gameStart = null;

			_timeScale_slow = null;
			_timeScale_resume = null;

			_cheer = null;
			_heartBeat = null;

			_activateExtraBall = null;
			_activateFreezeTime = null;
			_activateCurrencyBall = null;
			_activateHoopSize = null;
			_activateMagnet = null;
			_activateMultiball = null;
			_activatePlasmaA = null;
			_activatePlasmaB = null;
			_activateSmokeBall = null;

			_releaseFreezeTime = null;
			_releaseCurrencyBall = null;
			_releaseMagnet = null;
			_releaseMultiball = null;
			_releaseOnFire = null;
			_releasePlasmaA = null;
			_releasePlasmaB = null;
			_releaseSmokeBall = null;

			_swishFreezeTime = null;
			_swishCurrencyBall = null;
			_swishLarge = null;
			_swishMagnet = null;
			_swishMultiball = null;
			_swishOnFire = null;
			_swishPlasmaA = null;
			_swishPlasmaB = null;
			_swishSmokeBall = null;

			_expireFreezeTime = null;
			_expireHoopSize = null;

			UnloadPool(ref _plasmaACharges);
			UnloadPool(ref _plasmaBCharges);
			_plasmaALoop = null;
			_plasmaBLoop = null;
			_smokeBallLoop = null;
		}
	}

	/// <summary>
	/// Loads the FE tier in the same way as LoadGameClips, with one yield after each asset for five
	/// waits in all. isFELoaded stays false until the last one is done.
	/// </summary>
	public IEnumerator LoadFEClips()
	{
		isFELoaded = false;

		if (!debug_disableAudio)
		{
			earthSource = this.gameObject.AddComponent<AudioSource>();
			// A negative pitch makes Unity play the assigned clip in reverse.
			earthSource.pitch = -1;

			// Loads the whole FE music folder into one pool, skipped if _feLoops is already
			// non-null.
			LoadPool(ref _feLoops, "Audio/Music/FE");
			yield return new WaitForEndOfFrame();

			_pinPush = Resources.Load("Audio/Sfx/FE/pinPush") as AudioClip;
			yield return new WaitForEndOfFrame();

			_pinPull = Resources.Load("Audio/Sfx/FE/pinPull") as AudioClip;
			yield return new WaitForEndOfFrame();

			_radar = Resources.Load("Audio/Sfx/FE/radar") as AudioClip;
			yield return new WaitForEndOfFrame();

			_universeEarth = Resources.Load("Audio/Sfx/FE/Universe/universeEarth") as AudioClip;
			yield return new WaitForEndOfFrame();
		}

		isFELoaded = true;
	}

	/// <summary>
	/// Releases the FE tier. It destroys earthSource and empties the pool sources, except those
	/// holding _destinationGo or _menuSelect.
	/// </summary>
	public void UnloadFEClips()
	{
		if (!debug_disableAudio)
		{
			Destroy(earthSource);
			earthSource = null;

			for (int i = 0; i < audioSourcePool.Length; i++)
			{
				if (audioSourcePool[i].clip != _destinationGo && audioSourcePool[i].clip != _menuSelect)
				{
					audioSourcePool[i].clip = null;
				}
			}
			// The looping sources are left untouched here. Only UnloadGameClips clears them.
			backupAudioSource.clip = null;
			musicSource.clip = null;

			// The pool becomes null, so the next LoadFEClips loads the folder again.
			UnloadPool(ref _feLoops);
			_pinPush = null;
			_pinPull = null;
			_radar = null;
			_universeEarth = null;
		}
	}

	/// <summary>
	/// Started only from Awake. It makes eight loads with one end-of-frame wait after each, and
	/// isForeverLoaded is false for that span.
	/// </summary>
	private IEnumerator LoadForeverClips()
	{
		isForeverLoaded = false;

		if (!debug_disableAudio)
		{
			_destinationGo = Resources.Load("Audio/Sfx/Forever/destinationGo") as AudioClip;
			yield return new WaitForEndOfFrame();

			_locked = Resources.Load("Audio/Sfx/Forever/locked") as AudioClip;
			yield return new WaitForEndOfFrame();

			_menuReturn = Resources.Load("Audio/Sfx/Forever/menuReturn") as AudioClip;
			yield return new WaitForEndOfFrame();

			_menuSelect = Resources.Load("Audio/Sfx/Forever/menuSelect") as AudioClip;
			yield return new WaitForEndOfFrame();

			_toggle0 = Resources.Load("Audio/Sfx/Forever/toggle0") as AudioClip;
			yield return new WaitForEndOfFrame();

			_toggle1 = Resources.Load("Audio/Sfx/Forever/toggle1") as AudioClip;
			yield return new WaitForEndOfFrame();

			_unlock = Resources.Load("Audio/Sfx/Forever/unlock") as AudioClip;
			yield return new WaitForEndOfFrame();

			_useCurrency = Resources.Load("Audio/Sfx/Forever/useCurrency") as AudioClip;
			yield return new WaitForEndOfFrame();
		}

		// Set true even with audio disabled, in line with the other load coroutines.
		isForeverLoaded = true;
	}

	/// <summary>
	/// Fills a clip array from every asset under clipPath, but only if the array is still null. A
	/// loaded pool is kept as is, and an empty folder yields a zero-length array. That array is
	/// non-null, so the folder is not scanned again until UnloadPool runs.
	/// </summary>
	private void LoadPool(ref AudioClip[] clipPool, string clipPath)
	{
		if (clipPool == null)
		{
			Object[] clips = Resources.LoadAll(clipPath);
			clipPool = new AudioClip[clips.Length];
			for (int i = 0; i < clipPool.Length; i++)
			{
				// This is a direct cast, so any asset in the folder that is not an AudioClip
				// throws InvalidCastException and leaves the field unassigned.
				clipPool[i] = (AudioClip)clips[i];
			}
		}
	}

	/// <summary>
	/// Nulls each entry and then the field itself. The null field is what lets LoadPool reload the
	/// folder later, and a field that is already null is ignored.
	/// </summary>
	private void UnloadPool(ref AudioClip[] clipPool)
	{
		if (clipPool != null)
		{
			for (int i = 0; i < clipPool.Length; i++)
			{
				// Clearing the entries also empties any other reference to this same array object.
				clipPool[i] = null;
			}
			clipPool = null;
		}
	}

	#endregion // resource loading
}
