// Plain stand-in for the Umeng statistics SDK: there is no statistics service here.
namespace Umeng
{
    public static class Analytics
    {
        public static void Start(string appKey, string channel) { }
    }
}
