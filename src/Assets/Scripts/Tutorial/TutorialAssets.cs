/*
 * On Awake, instantiates the UI/UITutorial resource and parents it under this object.
 */
using UnityEngine;

public class TutorialAssets : MonoBehaviour 
{
	// Use this for initialization
	void Awake() 
	{
		GameObject go = Instantiate(Resources.Load("UI/UITutorial"), Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
	}
}
