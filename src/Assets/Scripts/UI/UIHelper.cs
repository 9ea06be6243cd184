using UnityEngine;

public class UIHelper {

    public static MissionWidget AddMissionWidget(GameObject go)
    {
        return go.AddComponent<MissionWidget>();
    }
    public static PowerupWidget AddPowerupWidget(GameObject go)
    {
        return go.AddComponent<PowerupWidget>();
    }

    public static PowerupSlotWidget AddPowerupSlotWidget(GameObject go)
    {
        return go.AddComponent<PowerupSlotWidget>();
    }
}
