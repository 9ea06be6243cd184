public static class AppConstants
{
	// Power-up slots Powerup00..Powerup02 (UIPowerup).
	public const int NumPowerupSlots = 3;
}
