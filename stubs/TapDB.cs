// Plain stand-in for the TapDB statistics SDK: there is no statistics service here.
public static class TapDB
{
    public static void onStart(string appId, string channel, string version, bool isOversea) { }
}
