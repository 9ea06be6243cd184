// Stand-in for the studio's Amazon-store check (native code): this is never an Amazon build.
public static class Amazon
{
	public static bool IsAmazon() { return false; }
}
