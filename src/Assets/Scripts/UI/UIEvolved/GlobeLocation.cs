/*
 * Drives the look of one location marker on a globe. Locked and Unlocked swap the point's
 * material, rim tints and particle colours. Select and Deselect animate blend shape 0 of the point
 * mesh between PointBlendShapeStart and PointBlendShapeEnd. Start looks up the child parts, so
 * these calls work only after it has run.
 */
using UnityEngine;
using System.Collections;

public class GlobeLocation : MonoBehaviour {
	public Material PointLockedMaterial;
	public Material PointUnlockedMaterial;

	public Color LockedColour;
	public Color UnlockedColour;

	public Color GlowColourTemp;

	public Color GlowLockedColour;
	public Color GlowUnlockedColour;

	public Color GlowEdgeColourTemp;

	public Color GlowEdgeLockedColour;
	public Color GlowEdgeUnlockedColour;

	private ParticleSystem _psCone;
	private ParticleSystem _psPillar;
	private SkinnedMeshRenderer _rPoint;

	public float PointBlendShapeDuration = 0.25f;
	public float PointBlendShapeStart = 25.0f;
	public float PointBlendShapeEnd = 100.0f;

	// Use this for initialization
	void Start ()
	{
		Transform t = transform;
		// Children must exist at these paths under the object; a missing one throws here.
		_psCone = t.Find("Locator/Cone").GetComponent<ParticleSystem>();
		_psPillar = t.Find("Locator/Pillar").GetComponent<ParticleSystem>();
		_rPoint = t.Find("Locator/Point").GetComponent<SkinnedMeshRenderer>();

		_rPoint.SetBlendShapeWeight(0, PointBlendShapeStart);
	}

	public void Locked()
	{
		_psCone.startColor = LockedColour;
		_psPillar.Stop ();

		_rPoint.material = PointLockedMaterial;

		// The point renderer needs at least three material slots; slots 1 and 2 take the edge and
		// glow rim tints.
		_rPoint.materials[1].SetColor("_RimTint", GlowEdgeLockedColour);
		_rPoint.materials[2].SetColor("_RimTint", GlowLockedColour);
	}

	public void Unlocked()
	{
		_psCone.startColor = UnlockedColour;
		_psPillar.startColor = UnlockedColour;
		_psPillar.Play();

		_rPoint.material = PointUnlockedMaterial;
		_rPoint.materials[1].SetColor("_RimTint", GlowEdgeUnlockedColour);
		_rPoint.materials[2].SetColor("_RimTint", GlowUnlockedColour);
	}

	public void Select()
	{
		// Stopping any running animation first keeps a select and a deselect from writing the
		// weight at once; each ramp restarts from its own start value, not from the current
		// weight.
		StopAllCoroutines();
		StartCoroutine("SelectCoroutine");
	}

	IEnumerator SelectCoroutine()
	{
		if (_rPoint.GetBlendShapeWeight(0) == PointBlendShapeEnd)
		{
			yield break;
		}

		float localTime = 0.0f;
		while(localTime < PointBlendShapeDuration)
		{
			// Linear ramp: with the defaults of 0.25 s and 25 to 100, at 0.125 s the weight is 25
			// + 75 x 0.5 = 62.5.
			_rPoint.SetBlendShapeWeight(0, PointBlendShapeStart + (PointBlendShapeEnd - PointBlendShapeStart) * localTime / PointBlendShapeDuration);
			localTime += Time.smoothDeltaTime;
			yield return 0;
		}

		// The last frame may stop short of the end, so the end weight is set exactly.
		_rPoint.SetBlendShapeWeight(0, PointBlendShapeEnd);
	}

	public void Deselect()
	{
		StopAllCoroutines();
		StartCoroutine("DeselectCoroutine");
	}

	IEnumerator DeselectCoroutine()
	{
		if (_rPoint.GetBlendShapeWeight(0) == PointBlendShapeStart)
		{
			yield break;
		}

		float localTime = PointBlendShapeDuration;
		while(localTime > 0.0f)
		{
			// The same ramp, run backwards from the full duration down to zero.
			_rPoint.SetBlendShapeWeight(0, PointBlendShapeStart + (PointBlendShapeEnd - PointBlendShapeStart) * localTime / PointBlendShapeDuration);
			localTime -= Time.smoothDeltaTime;
			yield return 0;
		}

		_rPoint.SetBlendShapeWeight(0, PointBlendShapeStart);
	}
}
