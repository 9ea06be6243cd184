using UnityEngine;

namespace Renown
{
	// On the root of a loaded venue scene ("Environment"): loaded once its objects have started.
	public class Environment : MonoBehaviour
	{
		private static Environment _instance = null;
		public static Environment instance
		{
			get { return _instance; }
		}

		private bool _isLoaded;

		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			_isLoaded = true;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public bool IsLoaded()
		{
			return _isLoaded;
		}

		public void LensFlareResetBrightness()
		{
			LensFlareFader[] lensFlares = GetComponentsInChildren<LensFlareFader>(true);
			for (int i = 0; i < lensFlares.Length; i++)
			{
				lensFlares[i].ResetBrightness();
			}
		}
	}
}
