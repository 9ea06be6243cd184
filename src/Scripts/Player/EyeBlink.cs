/*
 * Makes an eye blink by rotating it from its starting local rotation toward an offset taken from
 * tuning, driving a lerp parameter up and then back down at separate speeds.
 */
using UnityEngine;

public class EyeBlink : MonoBehaviour
{
    private Quaternion _originalRotation;
    private Quaternion _targetRotation;
    private float lerpTime;
    private bool blinkForward = true;

    /// <summary>
    /// Static, so every blinking eye shares the most recently drawn open hold time.
    /// </summary>
    private static float nextTimeUp;

    private void Awake()
    {
        _originalRotation = transform.localRotation;
    }

    private void Update()
    {
        _targetRotation = Quaternion.Euler(GameTuningCommon.instance.playerTuning.playerBlink.targetRotation + _originalRotation.eulerAngles);
        transform.localRotation = Quaternion.Lerp(_originalRotation, _targetRotation, lerpTime);
        if (blinkForward)
        {
            lerpTime += Time.smoothDeltaTime * GameTuningCommon.instance.playerTuning.playerBlink.speedDown;
            // Quaternion.Lerp clamps its parameter to 0..1, so lerpTime running past 1 by timeDown
            // holds the eye closed, and running below 0 to -nextTimeUp holds it open.
            if (lerpTime > 1f + GameTuningCommon.instance.playerTuning.playerBlink.timeDown)
            {
                blinkForward = false;
                nextTimeUp = Random.Range(GameTuningCommon.instance.playerTuning.playerBlink.timeUpMin, GameTuningCommon.instance.playerTuning.playerBlink.timeUpMax);
                
            }
        }
        else
        {
            lerpTime -= Time.smoothDeltaTime * GameTuningCommon.instance.playerTuning.playerBlink.speedUp;
            if (lerpTime < nextTimeUp * -1f)
            {
                blinkForward = true;
            }
        }
    }
}
