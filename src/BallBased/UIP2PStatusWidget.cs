using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The opponent's peer-to-peer status strip on the online game-over screen: one child per status
/// (named after OnlinePlayerData.P2P_STATUS), of which the opponent's current one shows while the strip is shown.
/// </summary>
public class UIP2PStatusWidget : MonoBehaviour
{
	Dictionary<OnlinePlayerData.P2P_STATUS, GameObject> _statusWidgets = new Dictionary<OnlinePlayerData.P2P_STATUS, GameObject>();
	OnlinePlayerData.P2P_STATUS _status = OnlinePlayerData.P2P_STATUS.DISCONNECTED;
	bool _show;

	// pairs of (status, value shown on its "Value" label: the rematch bonus, or string.Empty)
	public void SetWidgetData(object[] data)
	{
		for (int i = 0; i + 1 < data.Length; i += 2) {
			OnlinePlayerData.P2P_STATUS status = (OnlinePlayerData.P2P_STATUS)data[i];
			Transform widget = transform.Find(status.ToString());
			widget.Find("Value").GetComponent<UILabel>().text = data[i + 1].ToString();
			_statusWidgets[status] = widget.gameObject;
		}
		Refresh();
	}

	public void UpdateP2PStatus(OnlinePlayerData.P2P_STATUS status)
	{
		_status = status;
		Refresh();
	}

	public void ShowStatus(bool show)
	{
		_show = show;
		Refresh();
	}

	public void HideAllStatusWidgets()
	{
		foreach (GameObject widget in _statusWidgets.Values) {
			widget.SetActive(false);
		}
	}

	void Refresh()
	{
		foreach (KeyValuePair<OnlinePlayerData.P2P_STATUS, GameObject> pair in _statusWidgets) {
			pair.Value.SetActive(_show && pair.Key == _status);
		}
	}
}
