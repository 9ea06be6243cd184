/*
 * Each frame, reads touches on iOS and Android, or the left mouse button on other platforms, and
 * forwards down, move and up events with an id and screen position to the owned PlayerControl.
 * ownedPlayer must be set before Update runs. On non-mobile platforms it also checks the debug
 * keys in GameTuningCommon and fires a preset debug shot for each key pressed.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    PlayerControl _ownedPlayer;

    // Accessors
    public PlayerControl ownedPlayer
    {
        get { return _ownedPlayer; }
        set { _ownedPlayer = value; }
    }

    // Functions
    void Update()
    {
        int i = 0;
        int len = 0;

        // ANDROID or iOS
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android)
        {
            // All touches in the frame are handled, each under its own finger id.
            for (i = 0, len = Input.touches.Length; i < len; ++i)
            {
                // ios & android
                if (Input.touches[i].phase == TouchPhase.Canceled)
                {
                    InputCanceled(0);
                }
                else if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    InputUp(Input.touches[i].fingerId, Input.touches[i].position);
                }
                else if (Input.touches[i].phase == TouchPhase.Began)
                {
                    InputDown(Input.touches[i].fingerId, Input.touches[i].position);
                }
                else if (Input.touches[i].phase == TouchPhase.Moved || Input.touches[i].phase == TouchPhase.Stationary)
                {
                    InputMove(Input.touches[i].fingerId, Input.touches[i].position);
                }
            }
        }
        else // ALL OTHER PLATFORMS (Mouse Click)
        {
            // Exactly one event is sent per frame: the press frame sends only a down, the release
            // frame only an up, and frames in between a move.
            if (Input.GetMouseButtonDown(0))
            {
                // The mouse always uses id -1.
                InputDown(-1, Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                InputUp(-1, Input.mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                InputMove(-1, Input.mousePosition);
            }
            else
            {
                InputCanceled(0);
            }

            // DEBUG
            // Using Debug_Shoot_Variables, check if any were pressed
            for (i = 0, len = GameTuningCommon.instance.shootDebug.Length; i < len; ++i)
            {
                // Each key pressed this frame fires one debug shot with that entry's look-at
                // position, swipe distance and swipe duration.
                if (Input.GetKeyDown(GameTuningCommon.instance.shootDebug[i].key))
                {
                    _ownedPlayer.ShootDebug(GameTuningCommon.instance.shootDebug[i].lookAtPosition, GameTuningCommon.instance.shootDebug[i].swipeDistance, GameTuningCommon.instance.shootDebug[i].swipeDuration);
                }
            }
        }
    }

    void InputCanceled(int id)
    {
        if (id == 0)
        {
        }
    }

    void InputMove(int id, Vector2 inputPos)
    {
        _ownedPlayer.InputMove(id, inputPos);
    }

    void InputDown(int id, Vector2 inputPos)
    {
        // Every press also triggers the input-down sound through GameAssets.
        _ownedPlayer.InputDown(id, inputPos);

        // AUDIO
        GameAssets.instance.InputDown();
    }

    void InputUp(int id, Vector2 inputPos)
    {
        _ownedPlayer.InputUp(id, inputPos);
    }
}
