/*
 * Adds GameObject helpers for hierarchy work: toggling direct children, setting a layer on a whole
 * subtree, finding a component on the object or its nearest ancestor, and posing animations. Each
 * one walks the transform tree, either one level down, recursively or upward through parents.
 */
using UnityEngine;

public static class RenownGameObjectExtensions
{
	public static void SetChildrenActive(this GameObject gameObject,
										 bool active)
	{
		// Only direct children are toggled; the object itself and deeper descendants keep their
		// own state.
		foreach (Transform child in gameObject.transform)
		{
			if (null == child)
				continue;
			
			child.gameObject.SetActive(active);
		}
    }
	
	public static void SetLayerRecursively(this GameObject gameObject,
										   int newLayer)
	{
		gameObject.layer = newLayer;
		
		foreach (Transform child in gameObject.transform)
		{
			if (null == child)
				continue;
			
			SetLayerRecursively(child.gameObject,
								newLayer);
		}
    }
	
	public static T GetComponentInParents<T>(this GameObject gameObject)
		where T : Component
	{
		Transform trans = gameObject.transform;
		
		while(trans != null)
		{
            // The object itself is checked first, so the nearest match wins.
            T result = trans.GetComponent<T>();
			if(result != null)
			{
				return result;
			}
            trans = trans.parent;
        }
	    return null;
    }

    public static void SampleAnimationsInChildren(this GameObject gameObject)
    {
        Animation[] animations = gameObject.GetComponentsInChildren<Animation>(true);

        //Sample all first frames of animations
        for (int i = 0; i < animations.Length; ++i)
        {
            foreach (AnimationState state in animations[i])
            {
                // Each state's clip is assigned and sampled in turn, so the Animation is left with
                // the last state's clip as its default.
                animations[i].clip = state.clip;
                animations[i].Sample();
            }
        }
    }
}
