// Stand-in for NGUI's widgets (Tasharen NGUI 3.x): UIRect, UIWidget, UILabel, UISprite, UIPanel, UIRoot, UIDrawCall,
// AnimatedColor. They keep their state (text, sprite, colour, alpha, size, clipping); nothing is drawn.
using System;
using System.Collections;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }

	// Snaps the position to whole pixels and the scale to 1 (its sign kept).
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		Vector3 ls = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(ls.x < 0f ? -1f : 1f, ls.y < 0f ? -1f : 1f, 1f);
	}

	// Places the (centre-pivoted) widget over the rectangle x, y, width, height in its parent's space.
	public void SetRect(float x, float y, float width, float height)
	{
		float fx = x + width * 0.5f, fy = y + height * 0.5f;
		cachedTransform.localPosition = new Vector3(Mathf.Floor(fx + 0.5f), Mathf.Floor(fy + 0.5f), cachedTransform.localPosition.z);
		mWidth = Mathf.FloorToInt(width + 0.5f);
		mHeight = Mathf.FloorToInt(height + 0.5f);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	// Clip rectangle: centre (x, y) and size (z, w) in the panel's local space.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	// How far the content has scrolled within the clip rectangle.
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	// World position of the clip rectangle's centre.
	public Vector3 clipCenter { get { return cachedTransform.TransformPoint(new Vector3(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, 0f)); } }

	// Rebuilds the panel's geometry: there is none here, the widgets' state is all there is.
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	// Project-side addition to NGUI: samples the atlases over a frame before the screen shows.
	public IEnumerator SampleAtlases()
	{
		yield return null;
	}
}

public class UIDrawCall : MonoBehaviour
{
	// Frees the draw calls no panel uses; nothing is drawn here, so there are none to free.
	public static void ReleaseInactive() { }
}

// Keeps its widget's colour at `color` each frame.
public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;
	UIWidget mWidget;

	void OnEnable()
	{
		mWidget = gameObject.AddMissingComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate() { mWidget.color = color; }
}
