using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counterpart of NGUI's UIEventTrigger whose click delegates pass their data to the method they call.
/// </summary>
public class UIDataEventTrigger : MonoBehaviour
{
	public List<DataEventDelegate> onClick = new List<DataEventDelegate>();

	void OnClick()
	{
		for (int i = 0; i < onClick.Count; ++i) {
			onClick[i].Execute();
		}
	}
}
