/*
 * Keeps a single scene-surviving pool of pre-built particle effects and replays them on request.
 * Awake loads a prefab per effect type from Resources, instantiates several copies under the
 * manager and wraps each in an FEParticleIndexer. PlayParticleType claims the first free copy of
 * the requested type, and a coroutine moves it to the given position and parent, plays it, waits
 * until none of its systems is playing, then hands it back to the pool. OnDestroy stops and
 * destroys every pooled object and clears the cached instance.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Handles all particle effects. It's a Singleton that persists between scenes. 
/// </summary>
public class FEParticleEffectsManager : MonoBehaviour 
{
    /// <summary>
    /// Backing field for the lazily created singleton; cleared in OnDestroy so the next access
    /// builds a fresh manager.
    /// </summary>
    static FEParticleEffectsManager _instance;
    
    public static FEParticleEffectsManager instance {
        get {
            if (_instance == null)
            {
                // AddComponent runs Awake on the new component, so the pool is already built by
                // the time the instance is returned.
                _instance = new GameObject("FEParticleEffectsManager").AddComponent<FEParticleEffectsManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    
    
    #region Attributes

#pragma warning disable
    /// <summary>
    /// Values double as prefab names under VFX/Particles and as row numbers in the pool layout.
    /// </summary>
    public enum FE_PARTICLE_TYPE
    {
        NONE = -1,
                
        /// <summary>
        /// Defines the MAX number of particles
        /// </summary>
        MAX
    }
#pragma warning restore

    /// <summary>
    /// Internal class that holds ALL the information about a given particle effect.
    /// </summary>
    public class FEParticleIndexer
    {
        public FE_PARTICLE_TYPE type;
        public int index;
        public GameObject gameObject;
        public ParticleSystem[] particleSystems;
        public Transform baseTransform;
        /// <summary>
        /// Cleared when the pool hands this effect out and set again once the play coroutine sees
        /// it finish.
        /// </summary>
        public bool isAvailable;
        /// <summary>
        /// Filled in Init, one slot per particle system; slots stay null for systems without an
        /// Animation.
        /// </summary>
        Animation[] _particleAnimation;

        public int layer
        {
            set
            {
                gameObject.SetLayerRecursively(value);
            }
        }

        /// <summary>
        /// The getter reads only the first system, so it needs at least one; the setter applies the
        /// value to every system.
        /// </summary>
        public bool enableEmission
        {
            get
            {
                return particleSystems[0].enableEmission;
            }
            set
            {
                for (int i = 0, max = particleSystems.Length; i < max; i++)
                {
                    particleSystems[i].enableEmission = value;
                }
            }
        }

        /// <summary>
        /// True while any one of the systems is still playing, which is what the play coroutine
        /// waits on.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                for (int i = 0, max = particleSystems.Length; i < max; i++)
                {
                    if (particleSystems[i].isPlaying)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Must run after particleSystems is assigned, since it sizes the animation array from it.
        /// </summary>
        public void Init()
        {
            _particleAnimation = new Animation[particleSystems.Length];
            for (int i = 0, max = particleSystems.Length; i < max; i++)
            {
                _particleAnimation[i] = particleSystems[i].GetComponent<Animation>();

                //needed so that particles are displayed after the opaque geometry pass
                Material[] materials = particleSystems[i].renderer.materials;
                for (int j = 0, maxj = materials.Length; j < maxj; j++)
                {
                    materials[j].renderQueue = 5000;
                }
            }

            // Each copy is started once as soon as it is set up.
            Play();
        }

        public void Play()
        {
            for (int i = 0, max = particleSystems.Length; i < max; i++)
            {
                if (particleSystems[i] != null)
                {
                    particleSystems[i].Play();
                    if (_particleAnimation[i] != null)
                    {
                        // Rewinding first makes a reused effect's animation start from its
                        // beginning.
                        _particleAnimation[i].Rewind();
                        _particleAnimation[i].Play();
                    }
                }
            }
        }

        public void Stop()
        {
            for (int i = 0, max = particleSystems.Length; i < max; i++)
            {
                if (particleSystems[i] != null)
                {
                    // Clear removes particles already alive, so the effect vanishes at once rather
                    // than fading out.
                    particleSystems[i].Clear();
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
    
    //properties/attributes
    Transform myTransform;
    /// <summary>
    /// Flat array grouped by type: slot = type * particleCount + copy.
    /// </summary>
    FEParticleIndexer[] _particleList; //holds references to all the particle effects
    int particleCount = 5; //the default number of each type of particle effects that exist in the scene

#endregion


#region Private methods

    public void Awake()
    {
        myTransform = transform;

        //instantiate all of the particles and add them to the particle effects list
        int maxNumOfParticles = 0;
        _particleList = new FEParticleIndexer[particleCount * maxNumOfParticles];

        for (int i = 0; i < maxNumOfParticles; i++)
        {
            Object objectAsset = Resources.Load("VFX/Particles/" + (FE_PARTICLE_TYPE)i);
            if (objectAsset == null)
                continue;

            for (int j = 0; j < particleCount; j++)
            {
                GameObject obj = Instantiate(objectAsset) as GameObject;
                if (obj != null)
                {
                    Transform baseTransform = obj.transform;
                    baseTransform.parent = myTransform;
                    
                    // Example: type 1, copy 2 with particleCount 5 lands at 1 * 5 + 2 = 7.
                    int index = i * particleCount + j;
                    _particleList[index] = new FEParticleIndexer();
                    _particleList[index].type = (FE_PARTICLE_TYPE)i;
                    _particleList[index].index = index;
                    // Collects systems on the root and all children, so a multi-part effect is
                    // driven as one unit.
                    _particleList[index].particleSystems = baseTransform.GetComponentsInChildren<ParticleSystem>();
                    _particleList[index].baseTransform = baseTransform;
                    _particleList[index].isAvailable = true;
                    _particleList[index].Init();

                }
            }
        }
    }

    /// <summary>
    /// Walks the same type-by-copy layout as Awake and stops each entry.
    /// </summary>
    public void Reset()
    {
        for (int i = 0, max = 0; i < max; i++)
        {
            for (int j = 0; j < particleCount; j++)
            {
                int index = i * particleCount + j;
                _particleList[index].Stop();
            }
        }
    }

    /// <summary>
    /// Tears down the whole pool and the singleton together; the pool's objects are children of
    /// this one.
    /// </summary>
    public void OnDestroy()
    {
        if (_particleList != null)
        {
            int max = _particleList.Length;
            for (int i = 0; i < max; i++)
            {
                if (_particleList[i] != null)
                {
                    _particleList[i].Stop();
                    if (_particleList[i].baseTransform != null)
                    {
                        Destroy(_particleList[i].baseTransform.gameObject);
                    }
                }
                // Slots are emptied even if their entry was already null, so nothing stays
                // referenced.
                _particleList[i] = null;
            }
        }

        _particleList = null;
        // Lets the instance getter create a new manager on its next use.
        _instance = null;
        Destroy(gameObject);
    }
    
    //---------Play particle effects methods------
    public void PlayParticleType(Vector3 pos, FE_PARTICLE_TYPE type)
    {
        PlayParticleType(pos, type, myTransform);
    }

    public void PlayParticleType(Vector3 pos, FE_PARTICLE_TYPE type, Transform parent)
    {
        PlayParticleType(pos, type, parent, false);
    }

    /// <summary>
    /// When every copy of the type is in use, GetNextParticleOfType returns null and the request is
    /// dropped.
    /// </summary>
    public void PlayParticleType(Vector3 pos, FE_PARTICLE_TYPE type, Transform parent, bool orientToParent)
    {
        FEParticleIndexer indexer = GetNextParticleOfType(type);
        if (indexer != null)
        {
            PlayParticle(pos, indexer, parent, orientToParent);
        }
    }
    
    void PlayParticle(Vector3 pos, FEParticleIndexer particleIndexer, Transform parent, bool orientToParent)
    {
        PlayParticle(pos, particleIndexer, 1, parent, orientToParent);
    }
    
    void PlayParticle(Vector3 pos, FEParticleIndexer particleIndexer, int emitCount, Transform parent, bool orientToParent)
    {
        StartCoroutine(PlayParticleHelper(pos, particleIndexer, emitCount, parent, orientToParent));
    }
    
    /// <summary>
    /// Runs on the manager, so an effect left under another parent is still tracked until it
    /// finishes.
    /// </summary>
    IEnumerator PlayParticleHelper(Vector3 pos, FEParticleIndexer particleIndexer, int emitCount, Transform parent, bool orientToParent)
    {
        Transform baseTransform = particleIndexer.baseTransform;
        baseTransform.parent = parent;
        baseTransform.position = pos;
        // The local reset overrides pos and puts the effect at the parent's origin with the
        // parent's rotation.
        if (orientToParent)
        {
            baseTransform.localPosition = Vector3.zero;
            baseTransform.localRotation = Quaternion.identity;
        }

        // Emission is turned back on because a returned effect had it switched off.
        particleIndexer.enableEmission = true;
        particleIndexer.Play();

        //wait until all particle systems have finished playing
        while(particleIndexer.isPlaying)
        {
            // Yields once per frame until no system in the effect is playing.
            yield return 0;
        }

        //stop emitting and return the particle to the pool
        particleIndexer.enableEmission = false;
        // Only now may GetNextParticleOfType hand this effect out again; reparenting keeps it
        // alive under the scene-surviving manager.
        particleIndexer.isAvailable = true;
        baseTransform.parent = myTransform;
    }
    
    /// <summary>
    /// Linear scan in slot order, so lower-numbered copies of a type are reused first.
    /// </summary>
    FEParticleIndexer GetNextParticleOfType(FE_PARTICLE_TYPE type)
    {
        for (int i = _particleList.Length, j = 0; j < i; j++)
        {
            if (_particleList[j] != null && _particleList[j].type == type && _particleList[j].isAvailable)
            {
                // Claimed before returning, so a second request in the same frame gets a different
                // copy.
                _particleList[j].isAvailable = false;
                return _particleList[j];
            }
        }
        
        return null;
    }
    #endregion
}
