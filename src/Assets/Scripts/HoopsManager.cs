/*
 * Builds the hoops at startup and applies the hoop-size powerup to all of them together. Start
 * loads a hoop prefab chosen by the current environment and creates one hoop per GameTuning entry
 * under this object, setting its position, rotation, point and currency values and its index.
 * Access is through a lazy singleton: reading instance creates a new GameObject with this
 * component if none exists, and OnDestroy clears the reference. The getters index into the hoops
 * array, so they need Start to have run and an index in range.
 */
using UnityEngine;

public class HoopsManager : MonoBehaviour
{
    Hoop[] hoops;

    public static HoopsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("HoopsManager").AddComponent<HoopsManager>();
            }
            return _instance;
        }
    }
    private static HoopsManager _instance = null;

    public void Start()
    {
        // Default prefab, used for any environment not matched below, including NONE.
        string hoopPrefabStr = "Environments/Practice_Court/prop/Hoop new";
        if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.SE_ASIA)
        {
            hoopPrefabStr = "Environments/SE_Asia/props/basketball_goal_hoop_PF new";
        }
        else if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.USA_WESTCOAST)
        {
            hoopPrefabStr = "Environments/USA_West/props/USA_basketball_hoop_pf new";
        }
        else if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.EUROPE_NETHERLANDS)
        {
            hoopPrefabStr = "Environments/AC_Netherlands/props/AC_basketball_hoop_PF new";
        }

        // Create the hoops here from GameTuning values
        hoops = new Hoop[GameTuning.instance.hoops.Length];
        for (int i = 0; i < hoops.Length; i++)
        {
            // The prefab path is loaded through Resources, so it is relative to a Resources
            // folder.
            GameObject obj = (GameObject)Instantiate(Resources.Load(hoopPrefabStr), GameTuning.instance.hoops[i].startPosition, Quaternion.Euler(GameTuning.instance.hoops[i].hoopRotation));
            obj.transform.parent = transform;
            obj.transform.position = GameTuning.instance.hoops[i].startPosition;
            obj.transform.rotation = Quaternion.Euler(GameTuning.instance.hoops[i].hoopRotation);
            hoops[i] = obj.GetComponent<Hoop>();
            hoops[i].SetPointValue(GameTuning.instance.hoops[i].pointValue);
            hoops[i].SetCurrencyValue(GameTuning.instance.hoops[i].currencyValue);
            hoops[i].SetCurrencyValueSwish(GameTuning.instance.hoops[i].currencyValueSwish);
            // This index is what HoopTrigger passes to Game.ShotMade for this hoop.
            hoops[i].SetHoopIndex(i);

            // With no environment, the hoops are still created, but every renderer under each one
            // is disabled, so they are invisible.
            if (LoadManager.instance.myEnvironment == LoadManager.ENVIRONMENT.NONE)
            {
                Renderer[] rendererList = obj.GetComponentsInChildren<Renderer>();
                for (int j = 0; j < rendererList.Length; ++j)
                {
                    rendererList[j].enabled = false;
                }
            }
        }
    }

    // Destructor
    void OnDestroy()
    {
        _instance = null;
    }

    // Functions
    void GameRestarted()
    {
        ResetAllHoops();
    }

    // Getters/Setters
    public Vector3 GetBasketPosition(int index)
    {
        return hoops[index].basketPosition;
    }

    public Transform GetHoopTransform(int index)
    {
        return hoops[index].transform;
    }

    public Transform GetElectricZoneTransform(int index)
    {
        return hoops[index].GetElectricZoneTransform();
    }

    public void ActivateLargerHoop()
    {
        // Cancelling first means a second activation restarts the timer rather than leaving an
        // earlier shrink pending.
        CancelInvoke("DeactivateLargerHoop");
        SetHoopScale(new Vector3(1.73f, 1.73f, 1.73f));
        for (int i = 0; i < hoops.Length; ++i)
        {
            hoops[i].SfxGrow();
        }    

        // Invoke takes seconds, so the tuned HOOP_SIZE powerup value is the time the hoops stay
        // large.
        Invoke("DeactivateLargerHoop", GameTuningCommon.instance.GetPowerupValue(Basketball.BALL_TYPE.HOOP_SIZE));
    }

    public void DeactivateLargerHoop()
    {
        // Clears any pending timed shrink, so calling this directly does not shrink the hoops
        // again later.
        CancelInvoke("DeactivateLargerHoop");
        SetHoopScale(new Vector3(1.0f, 1.0f, 1.0f));
        for (int i = 0; i < hoops.Length; ++i)
        {
            hoops[i].SfxShrink();
        }
    }

    public void SetHoopScale(Vector3 scale)
    {
        for (int i = 0; i < hoops.Length; ++i)
        {
            hoops[i].SetScale(scale);
        }
    }

    public bool IsHoopLarge()
    {
        for (int i = 0; i < hoops.Length; ++i)
        {
            // A single hoop whose scale differs from one is enough; Unity's Vector3 inequality
            // compares approximately, so tiny float error does not count as large.
            if (hoops[i].GetScale() != Vector3.one)
            {
                return true;
            }
        }
        return false;
    }

    public void ResetAllHoops()
    {
    }
}
