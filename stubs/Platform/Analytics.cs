// Stand-in for the studio's analytics facade (Google-Analytics style, native code): each call is logged, nothing is kept or sent.
using UnityEngine;

public static class Analytics
{
	public enum DIMENSION
	{
		ID, ENVIRONMENT, GAME_ENVIRONMENT, GAME_MODE, GAME_STATE, GAME_TYPE, GAME_TYPE_DETAIL, GAMES_PLAYED,
		MODE, MODE_DETAIL, MISSION, INCENTIVIZED_ADS_ORIGIN, POWERUP_USED, PURCHASE_STORE, MONETIZE_STATUS, FIRST_TIME, RETENTION_DAYS
	}

	public enum METRIC { POINTS, CURRENCY, SENSITIVITY, TURN_SPEED }

	public static void TrackView(string view) { Debug.Log("Analytics.TrackView(" + view + ")"); }

	public static void TrackEvent(string category, string action, string label = "", long value = 0, bool nonInteraction = false)
	{
		Debug.Log("Analytics.TrackEvent(" + category + ", " + action + ", " + label + ", " + value + ", " + nonInteraction + ")");
	}

	public static void SetCustomDimension(DIMENSION dimension, string value) { Debug.Log("Analytics.SetCustomDimension(" + dimension + ", " + value + ")"); }
	public static void SetCustomMetric(METRIC metric, string value) { Debug.Log("Analytics.SetCustomMetric(" + metric + ", " + value + ")"); }
	public static void Restart() { Debug.Log("Analytics.Restart()"); }
}
