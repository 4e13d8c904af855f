// The shop, the Temple, JSON and the watch-ad dialog, then the rules they rest on.
using System.IO;
using Umeng;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class TempleShopTests
{
    /// <summary>
    /// The number of ad watches the IAP's data requires, so the tests follow the data table rather
    /// than fixed counts.
    /// </summary>
    static int Needed(string iap) { return IAPManager.GetIAPData(iap).mWatchAdCount; }
    static bool Achieved(string name) { return AchievementMgr.GetAchievement(name).mAchieved; }
    static string Proverb(int id) { return Go("Pole" + id).GetComponent<ProverbPole>().ProverbText; }

    /// <summary>
    /// Concatenates the output of every click, so one Contains check can find a sound or message
    /// from any of the watches; times of zero returns an empty string.
    /// </summary>
    static string Watch(string button, int times)
    {
        string shown = "";
        for (int i = 0; i < times; ++i)
        {
            shown += Harness.Run("click " + button);
        }
        return shown;
    }

    // A new install that unlocked count proverbs, entering the Temple as the last level's win does.
    static string Temple(int count, bool unlockNew = true, float seconds = 12)
    {
        Harness.Fresh();
        for (int i = 0; i < count; ++i)
        {
            GlobalData.UnlockNewProverb();
        }
        return Harness.Capture(() => { TempleMgr.EnterTemple(unlockNew); Player.Wait(seconds); });
    }

    [Fact]
    public void WatchingAdsUpgradesTheBottleAndTurnsAdsOff()
    {
        Harness.Fresh();
        Load("Menu");
        Harness.Run("click ShopButton");
        // Before any watch, the bottle button's counter reads 2.
        Assert.Contains("UpgradeBottleWatchButton/WatchCount  text=\"2\"", Player.Dump("WatchCount"));
        Assert.Contains("Sound BuySucc", Watch("UpgradeBottleWatchButton", Needed("BottleLv2")));
        Assert.Equal(2, GlobalData.MagicBottleLevel);
        Assert.True(Achieved("BottleLevel2"));
        // One extra watch after reaching level 2 counts toward the next level; the relaunch check
        // on BottleLv3 expects this single watch to have been kept.
        Watch("UpgradeBottleWatchButton", 1);
        Assert.Contains("UpgradeBottleWatchButton/WatchCount  text=\"2\"", Player.Dump("WatchCount"));

        Load("Game");
        Assert.Equal("Lv.2(+10%)", TextOf("BottleLevelText"));
        IapRecommendPanel panel = GameLogic.mInstance.m_IapRecommendPanel;
        panel.TryShow();
        // The remove-ad item shows the data price while ads are still on.
        Assert.Equal(IAPManager.GetIAPData("RemoveAd").mPrice.ToString(), panel.m_RemoveAdItem.m_PayPriceText.text);
        // Watching one fewer than needed must leave ads on, and only the final watch plays the
        // purchase sound and turns them off.
        Watch("RemoveAdWatchButton", Needed("RemoveAd") - 1);
        Assert.False(AdManager.IsAdOff);
        Assert.Contains("Sound BuySucc", Watch("RemoveAdWatchButton", 1));
        Assert.True(AdManager.IsAdOff);
        // The wait lets the panel hide itself after the purchase.
        Harness.Run("wait 1");
        Assert.False(panel.gameObject.activeSelf);
        // With ads off, the panel still opens but offers only the bottle upgrade.
        panel.TryShow();
        Assert.True(panel.m_UpgradeBottleItem.gameObject.activeSelf);
        Assert.False(panel.m_RemoveAdItem.gameObject.activeSelf);

        // After a relaunch, ads-off, bottle level and both watch counters are checked to have been
        // kept.
        Harness.Launch();
        Assert.True(AdManager.IsAdOff);
        Assert.Equal(2, GlobalData.MagicBottleLevel);
        Assert.Equal(Needed("RemoveAd"), GlobalData.GetIapWatchAdCount("RemoveAd"));
        Assert.Equal(1, GlobalData.GetIapWatchAdCount("BottleLv3"));
    }

    [Fact]
    public void TheTempleLightsTheNewPoleShowsProverbsAndReturns()
    {
        // Two unlocked proverbs light poles 1 and 2 while pole 3 stays off, and the newest pole
        // brings up its guide and the Lotus_2 achievement.
        string shown = Temple(2) + Harness.Run("screen Pole", "wait 4");
        Assert.Contains("PoleButton1  sprite=PoleOn", shown);
        Assert.Contains("PoleButton2  sprite=PoleOn", shown);
        Assert.Contains("PoleButton3  sprite=PoleOff", shown);
        Assert.Contains("ShowGuide:Guide_Pole2", shown);
        Assert.True(Achieved("Lotus_2"));
        Assert.Equal(Proverb(2), TextOf("ProverbText"));
        Assert.Equal(StaticData.StringMgr.Get("Guide_Pole2"), TextOf("GuideText"));

        // Clicking the guide screen removes the guide text.
        Harness.Run("wait 1", "click GuideScreenButton", "wait 2");
        Assert.Null(Go("GuideText"));
        Harness.Run("tap PoleButton1", "wait 1");
        Assert.Equal(Proverb(1), TextOf("ProverbText"));
        Harness.Run("click ReturnButton", "wait 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Returning after a new unlock hands AutoStartNext to the menu scene.
        Assert.Equal("AutoStartNext", SceneLoader.GetParam());
    }

    [Fact]
    public void WithNoProverbTheTempleTipsAndReturnsByItself()
    {
        Harness.Fresh();
        Load("Menu");
        // Entered from the menu with nothing unlocked, the Temple shows the tip and leaves every
        // pole off.
        Harness.Run("click TempleButton", "wait 2");
        Assert.Equal(StaticData.StringMgr.Get("TempleTip"), TextOf("ProverbText"));
        Assert.Contains("PoleButton1  sprite=PoleOff", Harness.Run("screen PoleButton1"));
        // Without any click, the extra wait brings the player back to the menu.
        Harness.Run("wait 4");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Five members cover string, number, bool, null and a nested object whose value holds an
    /// escaped quote.
    /// </summary>
    const string Sample = "{\"name\":\"bee\",\"n\":3.5,\"ok\":true,\"none\":null,\"sub\":{\"k\":\"a\\\"b\"}}";

    [Fact]
    public void JsonParsesReadsAndWrites()
    {
        JSONNode root = JSON.Parse(Sample);
        Assert.True(root.IsObject);
        Assert.Equal(5, root.Count);
        Assert.Equal("\"bee\"", root["name"].ToString());
        // An integer index follows insertion order: index 1 is "n", whose number prints as 3.5.
        Assert.Equal("3.5", root[1].ToString());
        Assert.Equal(JSONNodeType.NullValue, root["none"].Tag);
        Assert.Equal("\"a\\\"b\"", root["sub"]["k"].ToString());
        // A missing key yields a node tagged None instead of null, while an out-of-range index
        // such as 9 yields null.
        Assert.Equal(JSONNodeType.None, root["missing"].Tag);
        Assert.Null(root[9]);
        // Compact text separates members with a comma and a space and keeps the escaped quote
        // escaped.
        Assert.Equal("{\"name\":\"bee\", \"n\":3.5, \"ok\":true, \"none\":null, \"sub\":{\"k\":\"a\\\"b\"}}", root.ToString());
        Assert.Equal("{ \n  \"k\" : \"a\\\"b\"\n}", root["sub"].ToString("  "));

        MemoryStream stream = new MemoryStream();
        // The binary form of {"k":"a\"b"} is the Object tag byte, the member count as Int32 (1),
        // the key, the String tag byte, then the unescaped value.
        root["sub"].Serialize(new BinaryWriter(stream));
        BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        Assert.Equal((byte)JSONNodeType.Object, reader.ReadByte());
        Assert.Equal(1, reader.ReadInt32());
        Assert.Equal("k", reader.ReadString());
        Assert.Equal((byte)JSONNodeType.String, reader.ReadByte());
        Assert.Equal("a\"b", reader.ReadString());
    }

    [Fact]
    public void TheWatchAdDialogRunsTheFinishOrTheCancelAction()
    {
        Harness.Fresh();
        string done = "";
        WatchAdDialog.Show(WatchAdDialog.EType.Bonus, () => done += "finish", () => done += "cancel");
        Assert.Contains("WatchAdBonusUI", Harness.Run("screen WatchAd"));
        // Watching runs only the finish action and removes the bonus dialog.
        Harness.Run("click WatchAdButton", "wait 0.5");
        Assert.Equal("finish", done);
        Assert.Null(Go("WatchAdBonusUI"));

        // The Continue type shows its own view without the bonus one.
        WatchAdDialog.Show(WatchAdDialog.EType.Continue, () => done += "finish", () => done += "cancel");
        string shown = Harness.Run("screen WatchAd");
        Assert.Contains("WatchAdContinueUI", shown);
        Assert.DoesNotContain("WatchAdBonusUI", shown);
        Harness.Run("click WatchAdCloseButton");
        // Closing runs the cancel action; "finish" is still there from the first dialog.
        Assert.Equal("finishcancel", done);
        // A sent Show message reopens the Continue view.
        Assert.Contains("WatchAdContinueUI", Harness.Run("send WatchAdDialog Show Continue", "screen WatchAd"));
    }

    [Fact]
    public void UpgradeItemOffersTheNextLevelAndOwnsTheTopOne()
    {
        Harness.Fresh();
        Load("Menu");
        Harness.Run("click ShopButton");
        ShopItem_UpgradeBottle item = Go("ShopItem_UpgradeBottle").GetComponent<ShopItem_UpgradeBottle>();
        // At level 1 the item offers the level-2 title and does not show the owned mark.
        Assert.Equal(StaticData.StringMgr.Get("Item_UpgradeBottleTitle2"), item.m_Title.text);
        Assert.False(item.m_OwnedText.activeSelf);

        // The top level equals the number of rows in the bottle level table.
        int top = StaticData.StaticDataMgr.mInstance.mBottleLevelDataMap.Count;
        // Setting the level while the shop is open refreshes the item to the top title with the
        // owned mark.
        GlobalData.SetBottleLevel(top);
        Assert.Equal(StaticData.StringMgr.Get("Item_UpgradeBottleTitle" + top), item.m_Title.text);
        Assert.True(item.m_OwnedText.activeSelf);
        // A watch at the top level is not counted toward a further level.
        Watch("UpgradeBottleWatchButton", 1);
        Assert.Equal(0, GlobalData.GetIapWatchAdCount("BottleLv" + top));
    }

    [Fact]
    public void ReturnCarriesNoParamWhenTheLastProverbUnlockedOrNoneDid()
    {
        // Unlocking the last proverb leaves the return parameter empty, and so does entering with
        // unlockNew false.
        Temple(GlobalData.MaxProverbCount, true, 1);
        Harness.Run("send TempleMgr OnReturnButton", "wait 1");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal("", SceneLoader.GetParam());

        Temple(1, false, 1);
        Harness.Run("send TempleMgr OnReturnButton", "wait 1");
        Assert.Equal("", SceneLoader.GetParam());
    }

    [Fact]
    public void TappingSelectsThePoleWhoseIdMatchesAndIgnoresLockedOnes()
    {
        Temple(2, false);
        ProverbPole first = Go("Pole1").GetComponent<ProverbPole>(), second = Go("Pole2").GetComponent<ProverbPole>();
        // Swapping the IDs shows that OnClickPole picks a pole by its m_ID, not by object name.
        first.m_ID = 2;
        second.m_ID = 1;
        Harness.Run("send TempleMgr OnClickPole 1");
        Assert.True(second.m_Animator.GetBool("Selected"));
        Assert.False(first.m_Animator.GetBool("Selected"));
        // Pole 3 is locked, so tapping it keeps pole 2 selected.
        Harness.Run("tap PoleButton3");
        Assert.True(second.m_Animator.GetBool("Selected"));
        // A non-numeric id throws FormatException and the selection stays as it was.
        Assert.Contains("FormatException", Harness.Run("send TempleMgr OnClickPole x"));
        Assert.True(second.m_Animator.GetBool("Selected"));
    }

    [Fact]
    public void JsonSurvivesRoundTripsThroughItsTextForms()
    {
        JSONNode root = JSON.Parse(Sample);
        string compact = root.ToString();
        Assert.Equal(compact, JSON.Parse(compact).ToString());
        Assert.Equal(compact, JSON.Parse(root.ToString("\t")).ToString());
        JSONObject built = new JSONObject();
        // Assigning null to a key still adds it, since index 0 later replaces that value with {}
        // under the same key.
        built["a"] = null;
        built.Add("b", JSON.Parse("{\"c\":1}"));
        built[0] = JSON.Parse("{}");
        // Assigning null at index 7 adds nothing: only a and b appear in the text.
        built[7] = null;
        Assert.Equal("{\"a\":{}, \"b\":{\"c\":1}}", built.ToString());
        Assert.Equal(built.ToString(), JSON.Parse(built.ToString("  ")).ToString());
        // An empty key is accepted as a third member.
        built.Add("", new JSONNull());
        Assert.Equal(3, built.Count);
        // Removing by node returns that same node.
        Assert.Same(built[2], built.Remove(built[2]));
        // Removing index 0 takes out "a" and returns its {} value, so a later removal by "a" finds
        // nothing and returns null.
        Assert.Equal("{}", built.Remove(0).ToString());
        Assert.Null(built.Remove("a"));
        Assert.Equal("{\"b\":{\"c\":1}}", JSON.Parse(built.ToString()).ToString());
    }
}
