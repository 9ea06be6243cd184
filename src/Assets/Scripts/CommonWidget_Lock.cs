/*
 * Finds the lock's collider, on this object or else the first one among its children, and the Icon
 * and Backing sprites when Start runs.
 */
using UnityEngine;

public class CommonWidget_Lock : MonoBehaviour
{
	[System.NonSerialized]
	public BoxCollider ButtonCollider;

	[System.NonSerialized]
	public UISprite Icon;

	[System.NonSerialized]
	public UISprite IconBacking;

	private void Start()
	{
		Transform transform = base.transform;
		ButtonCollider = transform.GetComponent<BoxCollider>();
		if (ButtonCollider == null)
		{
			ButtonCollider = transform.GetComponentInChildren<BoxCollider>();
		}
		Icon = transform.Find("Icon").GetComponent<UISprite>();
		IconBacking = transform.Find("Backing").GetComponent<UISprite>();
	}
}
