using UnityEngine;

public static class RenderTextureExtensions
{
	// Reads the pixels of a render texture into a new Texture2D.
	public static Texture2D GetTexture2DFromRenderTexture(RenderTexture rt)
	{
		RenderTexture previous = RenderTexture.active;
		RenderTexture.active = rt;
		Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
		texture.ReadPixels(new Rect(0f, 0f, rt.width, rt.height), 0, 0);
		texture.Apply();
		RenderTexture.active = previous;
		return texture;
	}
}
