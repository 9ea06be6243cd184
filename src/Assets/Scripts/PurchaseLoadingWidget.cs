/*
 * Animates five dots, IconDot0 to IconDot4, while shown. Show restarts the CycleDots coroutine,
 * and Hide deactivates the object and stops it.
 */
using System.Collections;
using UnityEngine;

public class PurchaseLoadingWidget : MonoBehaviour
{
	private GameObject[] _dots;

	private void Awake()
	{
		_dots = new GameObject[5];
		for (int i = 0; i < _dots.Length; i++)
		{
			_dots[i] = base.transform.Find("Dots/IconDot" + i).gameObject;
			_dots[i].SetActive(false);
		}
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		StopCoroutine("CycleDots");
		StartCoroutine("CycleDots");
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
		StopCoroutine("CycleDots");
	}

	private IEnumerator CycleDots()
	{
		int index = 0;
		for (int i = 0; i < _dots.Length; i++)
		{
			_dots[i].SetActive(false);
		}
		while (true)
		{
			if (index < _dots.Length)
			{
				_dots[index].SetActive(true);
			}
			else
			{
				for (int j = 0; j < _dots.Length; j++)
				{
					_dots[j].SetActive(false);
				}
			}
			index++;
			// index runs from 0 to 5: five steps each light one more dot and the sixth clears all
			// of them, so one cycle lasts 3 s.
			if (index > _dots.Length)
			{
				index = 0;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
