/*
 * Extension methods on GameObject that attach a mission, powerup or powerup-slot widget component
 * and return the new instance, so callers can set it up inline.
 */
using UnityEngine;

public static class UIHelper {

    public static MissionWidget AddMissionWidget(this GameObject go)
    {
        return go.AddComponent<MissionWidget>();
    }
    public static PowerupWidget AddPowerupWidget(this GameObject go)
    {
        return go.AddComponent<PowerupWidget>();
    }

    public static PowerupSlotWidget AddPowerupSlotWidget(this GameObject go)
    {
        return go.AddComponent<PowerupSlotWidget>();
    }
}
