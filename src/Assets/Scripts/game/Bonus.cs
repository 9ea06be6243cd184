using UnityEngine;

// An in-the-zone bonus; its type names are saved in Data/BonusTotals, so keep them and their order.
public class Bonus : MonoBehaviour
{
	public enum BONUS_TYPE
	{
		NONE = 0,
		SCORE,
		CURRENCY,
		POWER_UP_CURRENCY,
		POWER_UP_EXTRA_BALL,
		POWER_UP_FREEZE_TIME,
		POWER_UP_HOOP_SIZE,
		POWER_UP_MAGNET,
		POWER_UP_MULTI_BALL,
		POWER_UP_PLASMA_A,
		POWER_UP_PLASMA_B,
		POWER_UP_SMOKE_BALL,
		COUNT
	}
}
