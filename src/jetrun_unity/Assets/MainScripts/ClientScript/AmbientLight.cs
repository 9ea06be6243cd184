using UnityEngine;

/// <summary>
/// 设置环境光
/// </summary>
public class AmbientLight : MonoBehaviour
{
		public bool debugTuning = false;
		public Color ambientLight;
		// Use this for initialization
		private void Awake ()
		{
			// This is applied once on Awake. Later edits to the field have no effect.
			RenderSettings.ambientLight = ambientLight;
		}
};
