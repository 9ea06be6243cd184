using System.Collections;
using UnityEngine;

/// <summary>
/// A singleton that pre-caches the particles that will be used.
/// This class provides the method for other classes to invoke different particle effects
/// </summary>
public class ParticleEffectsManager : MonoBehaviour
{
    /// <summary>
    /// Different particle types that can be played
    /// </summary>
    public enum PARTICLE_TYPE
    {
        /// <summary>
        /// NONE sits at -1 so the real effects are numbered from 0. Awake loads one resource per
        /// value from 0 up to MAX, using the member name as the file name under VFX/Particles.
        /// Renaming a member therefore requires renaming its prefab.
        /// </summary>
        NONE = -1,

        Basket_Regular_FX,
        Basket_PowerUp_FX,
		Basket_Swish_FX,
		Basket_Currency_FX,
		Basket_Electric_FX,
        Basket_Ice_FX,
        Basket_MultiBall_FX,
		Basket_OnFire_FX,
		Basket_BurningUp_FX,
        Basket_HoopSize_FX,
        Basket_Plasma_A_FX,
        Basket_Plasma_B_FX,
		Blue_Star_Particle_Local_FX,
		Yellow_Star_Particle_Local_FX,
		Special_Activate_FX,
        Special_Charge_FX,
        FreezeTimeBackboardExplodeMelt_FX,
		Clutch_confetti_blast_FX,
		Clutch_confetti_blast_double_FX,
		Clutch_confetti_fall_FX,
		MoneyBall_confetti_blast_double_FX,
        Basket_SmokeBall_FX,

        /// <summary>
        /// MAX must stay last: its value is the number of effect types and sizes the pool.
        /// </summary>
        MAX
    }

    /// <summary>
    /// Holds data on a particular particle type
    /// </summary>
    public class ParticleIndexer
    {
        /// <summary>
        /// The particle's type
        /// </summary>
        public PARTICLE_TYPE type;
        /// <summary>
        /// The particle's index in the cached particle list
        /// </summary>
        public int index;
        /// <summary>
        /// The particle system children of the Game Object
        /// </summary>
        public ParticleSystem[] particleSystems;
        /// <summary>
        /// The Game Object's transform
        /// </summary>
        public Transform baseTransform;
        /// <summary>
        /// The constant rotation components of the particle
        /// </summary>
        public ConstantRotation[] constantRotations;
        /// <summary>
        /// Is the particle free to be played?
        /// </summary>
        public bool isAvailable;
        /// <summary>
        /// Is the emission of any of the particle systems enabled?
        /// </summary>
        public bool enableEmission
        {
            get
            {
                // Reports only the first system's state, and throws when the effect has no
                // ParticleSystem children.
                return particleSystems[0].enableEmission;
            }
            set 
            {
                for (int i= 0, count=particleSystems.Length; i<count; ++i)
                {
                    particleSystems[i].enableEmission = value;
                }
            }
        }

        private Animation[] _particleAnimation;

        /// <summary>
        /// Are any of the particle systems playing at all?
        /// </summary>
        public bool isPlaying
        {
            get
            {
                for (int i=0, count=particleSystems.Length; i<count; ++i)
                {
                    if (particleSystems[i].isPlaying)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Initialize the particle indexer for its first playback
        /// </summary>
        public void Init()
        {
            // Play and Stop index this array, so Init has to run before either of them.
            _particleAnimation = new Animation[particleSystems.Length];
            for (int i=0, count=particleSystems.Length; i<count; ++i)
            {
                _particleAnimation[i] = particleSystems[i].GetComponent<Animation>();
            }
            // Every pooled copy plays once at ten times normal speed as soon as it is created. It
            // is still marked available meanwhile, so it can be handed out during this first run.
            this.Play(10f);
        }

        /// <summary>
        /// Plays the particle effect
        /// </summary>
        /// <param name="playbackSpeed"> The animation's playback speed </param>
        public void Play(float playbackSpeed = 1)
        {
            for (int i = 0, count = particleSystems.Length; i < count; ++i)
            {
                if (particleSystems[i] != null)
                {
                    particleSystems[i].playbackSpeed = playbackSpeed;
                    particleSystems[i].Play();
                    // An entry is null when that particle system has no Animation component.
                    if (_particleAnimation[i] != null)
                    {
                        _particleAnimation[i].Rewind();
                        _particleAnimation[i].Play();
                    }
                }
            }
        }

        /// <summary>
        /// Stops the particle effect
        /// </summary>
        public void Stop()
        {
            for (int i = 0, count = particleSystems.Length; i < count; ++i)
            {
                if (particleSystems[i] != null)
                {
                    particleSystems[i].Clear(); // Reset the particle so it appears to shut off instantly
                    particleSystems[i].Stop();
                    if (_particleAnimation[i] != null)
                    {
                        _particleAnimation[i].Rewind();
                        _particleAnimation[i].Stop();
                    }                    
                }
            }
        }
    }

    private static ParticleEffectsManager _instance;
    public static ParticleEffectsManager instance
    {
        get
        {
            if (_instance == null)
            {
                // AddComponent runs Awake at once, so the pool is already filled when the new
                // instance is returned.
                _instance = new GameObject("ParticleEffectsManager").AddComponent<ParticleEffectsManager>();
            }

            return _instance;
        }
    }

    //Since game objects instantiated by this manager aren't usually added to the scene heirarchy, we must cache the parent
    private Transform myTransform;
    //Cache the particles in an array
    private ParticleIndexer[] _particleList;
    //The amount of each particle type to cache
    private int particleCount = 5;

    /// <summary>
    /// Cache the particles
    /// </summary>
    public void Awake()
    {
        myTransform = transform;

        int count = (int)PARTICLE_TYPE.MAX;
        // Slots are grouped by type: slot = type * particleCount + copy. With 5 copies,
        // Basket_Swish_FX (2) occupies slots 10 to 14.
        _particleList = new ParticleIndexer[particleCount * count];

        for (int i=0; i<count; ++i)
        {
            Object particleObject = Resources.Load("VFX/Particles/"+((PARTICLE_TYPE)i).ToString());

            for (int j=0; j<particleCount; ++j) {
                GameObject particle = Object.Instantiate(particleObject) as GameObject;
				// A slot stays null when the loaded resource does not instantiate as a GameObject,
				// and GetNextParticleOfType skips null slots.
				if (particle != null) {
					Transform t = particle.transform;
					t.parent = myTransform;

					int index = i * particleCount + j;

					_particleList[index] = new ParticleIndexer();
					_particleList[index].type = (PARTICLE_TYPE)i;
					_particleList[index].index = index;
					_particleList[index].particleSystems = t.GetComponentsInChildren<ParticleSystem> ();
					_particleList[index].constantRotations = t.GetComponentsInChildren<ConstantRotation> ();
					for (int k = 0; k < _particleList[index].constantRotations.Length; ++k) {
						// Rotations stay off while the copy is idle and are switched on only for
						// the duration of a playback.
						_particleList[index].constantRotations [k].enabled = false;
					}
					_particleList[index].baseTransform = t;
					_particleList[index].isAvailable = true;
					_particleList [index].Init ();
				}
            }
        }
	}

    /// <summary>
    /// Resets all of the particles by stopping all of their particle systems.
    /// </summary>
    public void Reset() {
        int count = (int)PARTICLE_TYPE.MAX;
        for (int i = 0; i < count; ++i) {
            
            for (int j = 0; j < particleCount; ++j) {
                int index = i * particleCount + j;
                // Stopping ends the isPlaying wait of any running PlayParticleHelper, which then
                // hands the copy back to the pool.
                _particleList[index].Stop();
            }
            
        }
    }
	
	//Cleanup all particles when the Particle Manager is destroyed
	public void OnDestroy()
	{
		if(_particleList != null)
		{
			for(int i=0, count=_particleList.Length; i<count; ++i)
			{
				if (_particleList[i] != null) {
					_particleList [i].Stop ();
					if (_particleList [i].baseTransform != null) {
						Destroy (_particleList [i].baseTransform.gameObject);
					}
				}
				_particleList[i] = null;
			}
		}
		_particleList = null;
		// Clearing the static makes the next access to instance build a fresh manager and pool.
		_instance = null;
		Destroy (gameObject);
	}
	
    //Play a particle effect locally
    public void PlayParticleType(Vector3 pos, PARTICLE_TYPE type)
    {
        PlayParticleType(pos, type, myTransform);
    }

    //Play a particle effect by specifying the parent transform
    public void PlayParticleType(Vector3 pos, PARTICLE_TYPE type, Transform parent)
    {
        PlayParticleType(pos, type, parent, false);
    }

    //Play a particle effect by specifying the parent transform and whether to orient the particle to them
    public void PlayParticleType(Vector3 pos, PARTICLE_TYPE type, Transform parent, bool orientToParent)
    {
        //Get an instance of the particle
        ParticleIndexer pi = GetNextParticleOfType(type);
        //If an instance is available, play it from the position specified, with the parent transform and orientation passed
        if (pi != null)
        {
            // When every copy of this type is busy, the request is dropped without any effect
            // being played.
            PlayParticle(pos, pi, parent, orientToParent);
        }
    }

    //Play a particle effect from a particle indexer
    private void PlayParticle(Vector3 pos, ParticleIndexer particleIndexer, Transform parent, bool orientToParent)
    {
        PlayParticle(pos, particleIndexer, 1, parent, orientToParent);
    }

    //Play a particle effect from a particle indexer, specifying an emit count
    private void PlayParticle(Vector3 pos, ParticleIndexer particleIndexer, int emitCount, Transform parent, bool orientToParent)
    {
        StartCoroutine(PlayParticleHelper(pos, particleIndexer, emitCount, parent, orientToParent));
    }

    private IEnumerator PlayParticleHelper(Vector3 pos, ParticleIndexer particleIndexer, int emitCount, Transform parent, bool orientToParent)
    {
        
        //Set the position of the particle
        Transform baseTransform = particleIndexer.baseTransform;
        // Assigning parent keeps the world position, and the next line then places the effect at
        // pos in world space.
        baseTransform.parent = parent;
        baseTransform.position = pos;
        //If there's an orientation relative to the parent, set the position and rotation acccordingly
        if (orientToParent)
        {
            // With orientToParent the effect snaps to the parent's origin and rotation, so pos is
            // ignored.
            baseTransform.localPosition = Vector3.zero;
            baseTransform.localRotation = Quaternion.identity;
        }
        //Enable the particle's emitter, which allows the particle to be seen
        particleIndexer.enableEmission = true;

        //Add rotation to the particle if the particle is attached to something like a ball
        for(int i=0; i<particleIndexer.constantRotations.Length; ++i)
        {
            particleIndexer.constantRotations[i].enabled = true;
        }

        ///Start playing the particle
        particleIndexer.Play();
		//Wait until the particle has finished playing
        while (particleIndexer.isPlaying)
        {
            // Polls once per frame until every child system has stopped.
            yield return 0;
        }

        //Reset the transform back to its original position and disable the emitter
        particleIndexer.enableEmission = false;
        // The copy becomes available again only after all of its systems have finished, and it is
        // then returned under the manager's transform.
        particleIndexer.isAvailable = true;
        baseTransform.parent = myTransform;

        for(int i=0; i<particleIndexer.constantRotations.Length; ++i)
        {
            particleIndexer.constantRotations[i].enabled = false;
        }
    }

    /// <summary>
    /// Gets a copy of a particle spawned from this particle manager
    /// </summary>
    /// <param name="type"> The particle type </param>
    /// <returns> A copy of the particle that is availale in the pool </returns>
    private ParticleIndexer GetNextParticleOfType(PARTICLE_TYPE type)
    {
        for (int i=0, count=_particleList.Length; i<count; ++i)
        {
            if (_particleList[i] != null && _particleList[i].type == type && _particleList[i].isAvailable)
            {
                // Claims the first free copy of the requested type. This is a linear scan over
                // every slot, including those of other types.
                _particleList[i].isAvailable = false;
                return _particleList[i];
            }
        }

        return null;
    }
}
