// The release channel this build is made for, and each channel's store page of the game.
public static class VersionInfo
{
    public class ChannelInfo
    {
        public string mShareUrl;
    }

    public static GlobalDefine.EChannel mCurChannel = GlobalDefine.EChannel.Mi;

    // The store app's link scheme per channel, in EChannel order.
    static readonly string[] sStoreSchemes = { "itms-apps", "market", "taptap", "oppomarket", "vivomarket", "mimarket", "mstore", "appmarket" };

    public static ChannelInfo CurChannelInfo()
    {
        ChannelInfo info = new ChannelInfo();
        info.mShareUrl = sStoreSchemes[(int)mCurChannel] + "://details?id=com.example.flowergame";
        return info;
    }
}
