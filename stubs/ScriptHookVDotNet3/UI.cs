// Stand-in for ScriptHookVDotNet's GTA.UI: a subtitle or ticker is recorded in Frame for the host to read.
namespace GTA.UI
{
    public static class Screen
    {
        public static void ShowSubtitle(string message, int duration) => Frame.Subtitle = message;
    }

    public static class Notification
    {
        public static void PostTicker(string message, bool isImportant, bool cacheMessage) => Frame.Ticker = message;
    }
}
