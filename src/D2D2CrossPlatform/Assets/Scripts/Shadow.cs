/*
 * Keeps a flat shadow object under a moving transform: each frame it copies the target's x and z
 * at a fixed height plus an offset, and only its yaw. Static helpers create shadows from a prefab
 * under one shared container, track them in a static list, toggle them together and tear them all
 * down.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shadow : MonoBehaviour {
	
	static private GameObject CONTAINER;
	static private List<Shadow> SHADOW_LIST;
	
	[SerializeField] private Vector3 _offset;
	[SerializeField] private Transform _referenceTransform;
	
	private Transform _transform;
	private float _yPos;
	
	public Transform referenceTransform {
		get { return _referenceTransform; }
		set { _referenceTransform = value; }
	}
	
	public float yPos {
		set { _yPos = value; }
	}
	
	private void Awake() {
		_transform = transform;
	}
	
	/// <summary>
	/// LateUpdate runs after Update, so the target has already moved this frame.
	/// </summary>
	private void LateUpdate() {
		if (_referenceTransform == null) { return; }
		_transform.position = new Vector3(_referenceTransform.position.x, _yPos, _referenceTransform.position.z) + _offset;
		_transform.eulerAngles = new Vector3(0, _referenceTransform.localEulerAngles.y, 0);
	}
	
	public void Show(bool show) {
		// On devices reporting shadow support the argument is ignored, and the shadow is shown
		// only with fewer than 4 processors or when the check below is true; elsewhere the
		// argument decides.
		if(SystemInfo.supportsShadows) {
			show = false;
			if(SystemInfo.processorCount < 4 || Amazon.IsAmazon()) {
				show = true;
			}
		}
		enabled = show;
		gameObject.SetActive(show);
	}
	
	// STATIC METHODS
	
	static public Shadow AddShadow(Object prefab, Transform refTransform, float baseYPos) {
		// The list also marks whether the container exists; ClearShadows nulls both, so the next
		// call rebuilds them.
		if(SHADOW_LIST == null) {
			CONTAINER = new GameObject("ShadowContainer");
			CONTAINER.transform.position = Vector3.zero;
			CONTAINER.transform.rotation = Quaternion.identity;
			SHADOW_LIST = new List<Shadow>();
		}
		
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = CONTAINER.transform;
		Shadow shadow = go.GetComponent<Shadow>();
		shadow.referenceTransform = refTransform;
		shadow.yPos = baseYPos;
		shadow.Show(false);
		SHADOW_LIST.Add(shadow);
		
		return shadow;
	}
	
	static public void RemoveShadow(Shadow shadow) {
		// Expects AddShadow to have run since the last ClearShadows, because the list is not
		// null-checked here.
		if(SHADOW_LIST.Contains(shadow)) {
			SHADOW_LIST.Remove(shadow);
			Destroy(shadow.gameObject);
			shadow = null;
		}
	}
	
	static public void ClearShadows() {
		if(SHADOW_LIST != null) {
			for(int i = 0; i < SHADOW_LIST.Count; i++) {
				if(SHADOW_LIST[i].gameObject != null) {
					Destroy(SHADOW_LIST[i].gameObject);
				}
			}
			SHADOW_LIST.Clear();
		}
		SHADOW_LIST = null;
		if(CONTAINER != null) {
			Destroy(CONTAINER);
		}
		CONTAINER = null;
	}
	
	static public void ShowShadows(bool show) {
		if(SHADOW_LIST == null) { return; }
		
		for(int i = 0; i < SHADOW_LIST.Count; i++) {
			SHADOW_LIST[i].Show(show);
		}
	}
}
