// Stand-in for NGUI's layout: UIGrid (lays its children out in cells), UIScrollView (a panel whose content
// moves) and UICenterOnChild (centres the scroll view on one child of its grid).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;

	bool mReposition;

	// Asks for a Reposition on the next Update.
	public bool repositionNow
	{
		get { return mReposition; }
		set { if (value) { mReposition = true; enabled = true; } }
	}

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Puts the children in cells from the top left: along a row (Horizontal) or a column (Vertical),
	// wrapping every maxPerLine cells when that is above 0.
	public void Reposition()
	{
		mReposition = false;
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	// Called when a drag of the content ends.
	public OnDragNotification onDragFinished;

	bool mRemembered;
	Vector3 mStartPosition;
	Vector2 mStartClipOffset;

	// Its panel (a scroll view always has one, as NGUI requires).
	public UIPanel panel { get { return gameObject.AddMissingComponent<UIPanel>(); } }

	void Awake() { Remember(); }

	void Remember()
	{
		if (mRemembered) return;
		mRemembered = true;
		mStartPosition = transform.localPosition;
		mStartClipOffset = panel.clipOffset;
	}

	// Scrolls back to where the content started.
	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPosition;
		panel.clipOffset = mStartClipOffset;
	}

	// Moves the content by offset (in the panel's space), keeping the clip rectangle where it is on screen.
	internal void MoveRelative(Vector3 offset)
	{
		Remember();
		transform.localPosition += offset;
		panel.clipOffset -= new Vector2(offset.x, offset.y);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }

	void OnDragFinished() { if (enabled) Recenter(); }

	bool FindScrollView()
	{
		if (mScrollView != null) return true;
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null) return false;
		mScrollView.onDragFinished += OnDragFinished;
		return true;
	}

	// Centres on the active child nearest to the middle of the scroll view.
	public void Recenter()
	{
		if (!FindScrollView()) return;
		Vector3 center = mScrollView.panel.clipCenter;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	// Scrolls so that target sits in the middle of the scroll view.
	public void CenterOn(Transform target)
	{
		if (target == null || !FindScrollView()) return;
		Transform panelTrans = mScrollView.transform;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(mScrollView.panel.clipCenter);
		offset.z = 0f;
		mScrollView.MoveRelative(-offset);
		mCenteredObject = target.gameObject;
	}
}
