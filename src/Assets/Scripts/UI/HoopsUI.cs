/*
 * Base class for UI behaviours, with helpers for screen-aspect scaling, showing and hiding
 * objects, instant or timed moves, fading child alphas, laying out a cost icon and label, and
 * gathering colliders. Timed moves run as coroutines on this component and keep the moving
 * hierarchy from taking input until they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class HoopsUI : MonoBehaviour {
	static protected float BASE_ASPECT = 1.5f;
	static protected int BASE_HEIGHT = 960;

	protected const float UI_SCALE_TIME = 0.15f;

	/// <summary>
	/// Scales BASE_HEIGHT by how much taller the screen is than 1.5 height/width, never returning
	/// below 960; a 1080x1920 screen gives 1.778/1.5*960 = 1137.
	/// </summary>
	static protected int GetModifiedAspectRatio()
	{
		float modifier = ((float)Screen.height / (float)Screen.width) / HoopsUI.BASE_ASPECT;
		int modifiedHeight = (int)(modifier * HoopsUI.BASE_HEIGHT);
		return Mathf.Max(modifiedHeight, HoopsUI.BASE_HEIGHT);
	}
	
	static protected float GetAspectRatio()
	{
		// calculate aspect modifier
		// new resolution will be the value of (constraining aspectration) * (amount that we've stretched in the vertical direction)
		return ((float)Screen.height / (float)Screen.width / HoopsUI.BASE_ASPECT) * ((float)HoopsUI.BASE_HEIGHT / (float)Screen.height);
	}
	
	protected void Show( GameObject go ) {
		go.SetActive(true);
	}

	protected void Hide( GameObject go ) {
		go.SetActive(false);
	}

	protected void ShowScale(GameObject go, Transform t, Vector3 targetScale) {
		go.SetActive(true);
		t.localScale = targetScale;
	}

	protected void MoveTo( Transform objectTransform, Vector3 targetPosition ) {
		objectTransform.position = targetPosition;
	}

	protected void MoveTo( Transform objectTransform, Vector3 targetPosition, float time ) {
		StartCoroutine( Move( objectTransform, targetPosition, time ) );
	}

	/// <summary>
	/// Only colliders that were enabled at the start are switched off and later restored, so ones
	/// already disabled stay off.
	/// </summary>
	private IEnumerator Move( Transform objectTransform, Vector3 targetPosition, float time ) {
		Collider[] colliders = objectTransform.GetComponentsInChildren<Collider>();
		List<Collider> enabledColliders = new List<Collider>();
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].enabled)
			{
				enabledColliders.Add(colliders[i]);
				colliders [i].enabled = false;
			}
		}

		// Real time is used so the move still advances when the game's time scale is zero.
		float startTime = Time.realtimeSinceStartup;
		
		while(true) {
			float lerpTime = (Time.realtimeSinceStartup - startTime) / time;
			if (lerpTime >= 1f) {
				lerpTime = 1f;
			}

			// Lerping from the current position rather than the start point makes the motion ease
			// out, and the clamp to 1 lands the last frame exactly on the target.
			objectTransform.position = MathS.Vector3Lerp(objectTransform.position, targetPosition, lerpTime);
			
			if (lerpTime >= 1f) {
				break;
			}

			yield return null;
		}

		for (int i = 0; i < enabledColliders.Count; i++)
		{
			enabledColliders[i].enabled = true;
		}
	}

	public static void TweenAlphaChildren( Transform t, float duration, float alpha, bool includeInactive = true)
	{
		// Only direct children are faded, not deeper descendants.
		foreach ( Transform child in t )
		{
			TweenAlpha.Begin( child.gameObject, duration, alpha );
		}
	}

	protected void RePositionGPInfo ( Transform Icon, UILabel GPCost, UILabel GPUnit = null )
	{
		float IconWidth = 75f;
		float IconBuffer = 15f;

		// With a label width of 100 the group is 205 wide, so the icon sits at -102.5 and the
		// label at -12.5.
		float newWidth = GPCost.width + IconWidth + IconBuffer * 2f;

		Icon.localPosition = new Vector3( -newWidth / 2f, Icon.localPosition.y, Icon.localPosition.z);
		GPCost.cachedTransform.localPosition = new Vector3( (Icon.localPosition.x + IconWidth + IconBuffer),
			                                                GPCost.cachedTransform.localPosition.y,
			                                                GPCost.cachedTransform.localPosition.z);
	}

	/// <summary>
	/// Walks depth-first, adding a transform's own colliders before its children's, and appends to
	/// the list without clearing it.
	/// </summary>
	public static void CacheCollidersRecursively(ref BetterList<Collider> list, Transform t)
	{
		// Add all colliders that belong to this transform to our cache.
		Collider[] colliders = t.GetComponents<Collider>();
		for (int i = 0; i < colliders.Length; ++i)
			list.Add(colliders[i]);

		// Search children recursively.
		foreach (Transform child in t)
			CacheCollidersRecursively(ref list, child);
	}
}
