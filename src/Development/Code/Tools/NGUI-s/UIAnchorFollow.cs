/*
 * Keeps a UI object positioned at one of nine anchor transforms found as children of the UI
 * camera, plus a configurable offset. Awake caches the anchors, picks one through SetTarget from
 * followValues.side, and snaps to it at once. Each Update then moves x and y toward that anchor's
 * local position plus offset, either snapping or interpolating, and never changes its own z.
 * UIAnimationHelper sets speed and start time on a named clip before playing it.
 */
using System;
using UnityEngine;

// this class is used to follow a desired anchor point on the GUI Camera
public class UIAnchorFollow : MonoBehaviour
{
	public Camera uiCamera;
	/// <summary>
	/// Chooses the anchor and the offset added to its local position; it must be set before Awake
	/// runs.
	/// </summary>
	public FollowValues followValues;

	Transform myTransform;
	Transform currentTarget;
	/// <summary>
	/// Accumulates smoothDeltaTime while the object is off target, so the interpolation fraction
	/// grows each frame.
	/// </summary>
	float lerpTimer = 0;

	bool SnapToTarget = true;
	float LerpFactor = 0.25f;

	// Anchor points
	Transform anchorBottom;
	Transform anchorBottomLeft;
	Transform anchorBottomRight;
	Transform anchorCenter;
	Transform anchorLeft;
	Transform anchorRight;
	Transform anchorTop;
	Transform anchorTopLeft;
	Transform anchorTopRight;
	
	void Awake()
	{
		myTransform = transform;
		
		// We haven't specified a camera to follow
		if (uiCamera == null)
		{ 	
			// With no camera assigned, the camera is looked up from this object's layer.
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

		// Cache camera transform
		Transform currentCameraTransform = uiCamera.transform;
	
		// Find anchor points
		anchorBottom      = currentCameraTransform.FindChild("AnchorBottom");
		anchorBottomLeft  = currentCameraTransform.FindChild("AnchorBottomLeft");
		anchorBottomRight = currentCameraTransform.FindChild("AnchorBottomRight");
		anchorCenter      = currentCameraTransform.FindChild("AnchorCenter");
		anchorLeft        = currentCameraTransform.FindChild("AnchorLeft");
		anchorRight       = currentCameraTransform.FindChild("AnchorRight");
		anchorTop         = currentCameraTransform.FindChild("AnchorTop");
		anchorTopLeft     = currentCameraTransform.FindChild("AnchorTopLeft");
		anchorTopRight    = currentCameraTransform.FindChild("AnchorTopRight");

		// This must come after the anchor lookups, because SetTarget reads the cached anchor
		// fields.
		InitializeCurrentTarget();
		
	}
	
	void Update()
	{
		if (currentTarget != null)
		{		
			// Unity's Vector3 equality is approximate, so tiny differences count as arrived.
			if (myTransform.localPosition != currentTarget.localPosition + followValues.offset)
			{
				if (SnapToTarget)
				{
					SnapToTargetPos();
				}
				else
				{
					lerpTimer += Time.smoothDeltaTime;
					
					// The fraction is lerpTimer * LerpFactor; after 2 accumulated seconds it is
					// 0.5.
					myTransform.localPosition = new Vector3(MathS.Lerp(myTransform.localPosition.x, currentTarget.localPosition.x + followValues.offset.x, (lerpTimer) * LerpFactor),  
															MathS.Lerp(myTransform.localPosition.y, currentTarget.localPosition.y + followValues.offset.y, (lerpTimer) * LerpFactor), 
															myTransform.localPosition.z);
				}
			}
			else
			{
				// Once on target the timer restarts, so the next move begins slowly again.
				lerpTimer = 0;
			}
			
		}
	}


	void InitializeCurrentTarget()
	{
		SetTarget();
		SnapToTargetPos();
	}


	/// <summary>
	/// Call again after changing followValues.side; a side with no case leaves the previous target.
	/// </summary>
	public void SetTarget()
	{
		switch(followValues.side)
		{
		case UIAnchor.Side.Bottom:
			currentTarget = anchorBottom;
			break;
		case UIAnchor.Side.BottomLeft:
			currentTarget = anchorBottomLeft;
			break;
		case UIAnchor.Side.BottomRight:
			currentTarget = anchorBottomRight;
			break;
		case UIAnchor.Side.Center:
			currentTarget = anchorCenter;
			break;
		case UIAnchor.Side.Left:
			currentTarget = anchorLeft;
			break;
		case UIAnchor.Side.Right:
			currentTarget = anchorRight;
			break;
		case UIAnchor.Side.Top:
			currentTarget = anchorTop;
			break;
		case UIAnchor.Side.TopLeft:
			currentTarget = anchorTopLeft;
			break;
		case UIAnchor.Side.TopRight:
			currentTarget = anchorTopRight;
			break;
		}
	}


	/// <summary>
	/// currentTarget must be non-null here.
	/// </summary>
	public void SnapToTargetPos()
	{
		myTransform.localPosition = new Vector3(currentTarget.localPosition.x + followValues.offset.x, currentTarget.localPosition.y + followValues.offset.y, myTransform.localPosition.z);
	}
	
	
	
	[Serializable]
	
	public class FollowValues
	{
		public UIAnchor.Side side = UIAnchor.Side.Center;	
		public Vector3 offset = Vector3.zero;
	}
}

public static class UIAnimationHelper
{
	public static void Play(Animation animation, string animationName, float time = 0, float speed = 1)
	{
		animation[animationName].speed = speed;
		animation[animationName].time = time;
		animation.Play(animationName);
	}

	public static void PlayReverse(Animation animation, string animationName, float speed = -1)
	{
		animation[animationName].speed = speed;
		// Starting at the clip's length with a negative speed plays it backward to its start.
		animation[animationName].time = animation[animationName].length;
		animation.Play(animationName);
	}

	public static void PlayQueued(Animation animation, string animationName, float time = 0, float speed = 1)
	{
		animation[animationName].speed = speed;
		animation[animationName].time = time;
		animation.PlayQueued(animationName);
	}
}
