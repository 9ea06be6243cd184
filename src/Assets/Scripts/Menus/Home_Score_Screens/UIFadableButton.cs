using UnityEngine;

[AddComponentMenu("UI/Fadable Button")]
[ExecuteInEditMode]
public class UIFadableButton : MonoBehaviour
{	// Attach this script to a GameObject that provides a Collider (the context button root)
	// and also it's child GameObject that provides Sprite.
	// Button activate/deactivate can be done with SetActive.
	[SerializeField] private Transform	_buttonRootTransform;
	[SerializeField] private Collider	_buttonCollider;

	public void Awake()
	{	_buttonRootTransform = transform;
		// This overwrites any serialized values with this object's own transform and the first
		// Collider on it or its children.
		_buttonCollider = _buttonRootTransform.GetComponentInChildren<Collider>();
	}

	public void SetButtonRootTransform(Transform buttonRootTransform)
	{	_buttonRootTransform = buttonRootTransform;
		_buttonCollider = _buttonRootTransform.GetComponentInChildren<Collider>();
	}

	public void SetActive(bool isActive)
	{	float targetFade = isActive ? 1f : 0.3f;
		SetActive(isActive, targetFade);
	}

	public void SetActive(bool isActive, float targetFade)
	{	if(_buttonRootTransform == null)
			return;

		HoopsUI.TweenAlphaChildren(_buttonRootTransform, 0f, targetFade, true);
		if(_buttonCollider != null)
			_buttonCollider.enabled = isActive;
	}
}
