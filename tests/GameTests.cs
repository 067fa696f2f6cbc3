/*
 * Drives the game end to end through xUnit: each test loads the scene with Game.Load, advances it
 * with Engine.Frame and sends text commands through Game.Run. It then reads the outcome back from
 * PlayerPrefs and from UI objects such as the challenge button, the dialogs and the tool slots.
 * xUnit builds a new instance for every test, so the constructor resets the prefs file, the system
 * language, the reachability and the time zone before each one. Parallel runs are turned off
 * because these settings, along with the static Game and GameManager state, belong to the whole
 * process.
 */
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays on a freshly loaded scene of example/ and an empty stored game.
public class GameTests
{
    /// <summary>
    /// Starts every test from the same world: Chinese language, a LAN connection and a stored game
    /// with no keys in it.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "knife-tests-prefs.txt");
        // File.Delete does not throw when the file is absent, so a first run and a rerun both
        // start with no stored keys.
        File.Delete(PlayerPrefs.path);
        Application.systemLanguage = SystemLanguage.Chinese;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // A zone ahead of UTC, whose local day starts first (from 10:00 UTC).
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT-14");
        // Etc zones invert the sign, so GMT-14 is UTC+14. The time-zone cache is cleared so that
        // DateTime.Now and the day checks read the new TZ value rather than a zone cached earlier
        // in the process.
        TimeZoneInfo.ClearCachedData();
    }

    static string KnifeSprite => GameManager.Instance.knife.GetComponent<Image>().sprite.name;
    /// <summary>
    /// Text of the daily challenge counter, in the form "left/3".
    /// </summary>
    static string Count => Game.tzBtn.GetComponentInChildren<Text>().text;
    /// <summary>
    /// Reads a text under the challenge dialog's Bg node, such as "ContentText".
    /// </summary>
    static string Dialog(string path) => Game.tzBtn.dialog.Find("Bg/" + path).GetComponent<Text>().text;

    /// <summary>
    /// Two frames is the settle time most tests rely on, and callers that need more pass a larger
    /// count.
    /// </summary>
    static void Launch(int frames = 2)
    {
        Game.Load();
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>
    /// The prefs file survives the "quit" command, so the relaunch checks what was stored, not what
    /// was held in memory.
    /// </summary>
    static void Restart()
    {
        Game.Run("quit");
        Launch();
    }

    [Fact]
    public void Launch_ResetsSessionKeysSeedsMissingOnesAndStartsServices()
    {
        // A session key set to 1 should be reset on launch, while the existing 0 for
        // offlinesensibility should be kept rather than reseeded.
        PlayerPrefs.SetInt("isNormalTiaozhan", 1);
        PlayerPrefs.SetInt("offlinesensibility", 0);
        Launch(10);
        Assert.Equal(0, PlayerPrefs.GetInt("isNormalTiaozhan"));
        Assert.Equal(5, PlayerPrefs.GetInt("clickTimes"));
        Assert.Equal(0, PlayerPrefs.GetInt("offlinesensibility"));
        Assert.Equal(1, PlayerPrefs.GetInt("moreoutputsensibility"));
        Assert.Equal(2, PlayerPrefs.GetInt("knifeIndex0state"));
        Assert.Equal("Chinese", LocalizationManager.CurrentLanguage);
        Assert.Contains(Game.init.icon.sprite, Game.init.iconList);
        Assert.Equal(1f, Game.init.icon.color.a);
        Assert.True(Advertisement.IsReady());
        // Loading with true is expected to turn offlinesensibility on, unlike the plain load
        // above.
        Game.Load(true);
        Assert.Equal(1, PlayerPrefs.GetInt("offlinesensibility"));
    }

    [Fact]
    public void DailyCount_FirstRunGivesOneAttempt()
    {
        Launch();
        Assert.Equal("1/3", Count);
    }

    [Fact]
    public void DailyCount_RestartSameDayKeeps_NewDayResetsAndGivesLoginReward()
    {
        Launch();
        Restart();
        Assert.Equal("1/3", Count);
        // The last session is dated one local day back, and the counters are set as if all of that
        // day's sources were used. A new-day load must still show 1/3 and zero the video counters.
        PlayerPrefs.SetString("offline", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
        PlayerPrefs.SetInt("tzTimes", 3);
        PlayerPrefs.SetInt("todayWatchTimes", 3);
        PlayerPrefs.SetInt("watchget", 1);
        PlayerPrefs.SetInt("firstTzSuccess", 1);
        Launch();
        Assert.Equal("1/3", Count);
        Assert.Equal(0, PlayerPrefs.GetInt("todayWatchTimes"));
        Assert.Equal(0, PlayerPrefs.GetInt("watchget"));
    }

    [Fact]
    public void DailyCount_ThreeVideosAndFirstWinEachAddOneOnce()
    {
        Launch();
        Game.Run("tools");
        // Two videos leave the counter at 1/3, and the third raises it to 2/3.
        for (int i = 0; i < 2; i++) Game.Run("watch 2");
        Assert.Equal("1/3", Count);
        Game.Run("watch 2");
        Assert.Equal("2/3", Count);
        // The first challenge win is expected to add the third attempt once two frames have
        // passed: 2/3 becomes 3/3. After a restart it stays 3/3, so the bonus is not granted
        // twice.
        PlayerPrefs.SetInt("firstTzSuccess", 1);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("3/3", Count);
        Restart();
        Assert.Equal("3/3", Count);
    }

    [Fact]
    public void ChallengeButton_WithAttemptsOpensTheChallengeAndSpendsOne()
    {
        Launch();
        Game.Run("challenge");
        Assert.True(Game.canvas.normalTiaozhanPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("isNormalTiaozhan"));
        // Entering the challenge spends the single attempt: 1/3 becomes 0/3.
        Assert.Equal("0/3", Count);
    }

    [Fact]
    public void ChallengeButton_WithNoneDimsClaimedSourcesAndSaysComeBackTomorrow()
    {
        Launch();
        PlayerPrefs.SetInt("tzTimes", 0);
        Game.Run("challenge");
        Assert.True(Game.tzBtn.dialog.gameObject.activeSelf);
        Assert.Equal(Vector3.one, Game.tzBtn.dialog.Find("Bg").localScale);
        // Alpha 255 is full opacity, and 120 marks the dimmed source, whose check image is shown.
        Assert.Equal(255, ((Color32)Game.tzBtn.dialog.Find("Bg/Items/Text1").GetComponent<Text>().color).a);
        Assert.Equal(120, ((Color32)Game.tzBtn.dialog.Find("Bg/Items/Text2").GetComponent<Text>().color).a);
        Assert.True(Game.tzBtn.dialog.Find("Bg/Items/Text2/Image").gameObject.activeSelf);
        Assert.NotEqual("次数领完了，等明天再来吧！", Dialog("ContentText"));
        // Once both the video and the challenge sources are flagged as claimed, the dialog
        // switches to its all-used message.
        PlayerPrefs.SetInt("watchget", 1);
        PlayerPrefs.SetInt("tzget", 1);
        Game.Run("challenge");
        Assert.Equal("次数领完了，等明天再来吧！", Dialog("ContentText"));
    }

    [Fact]
    public void ChallengeDialog_ClosesFromOkAndFromATapOutside()
    {
        Launch();
        PlayerPrefs.SetInt("tzTimes", 0);
        Game.Run("challenge");
        Game.Run("ok");
        Assert.False(Game.tzBtn.dialog.gameObject.activeSelf);
        Game.Run("challenge");
        Game.Run("outside");
        Assert.False(Game.tzBtn.dialog.gameObject.activeSelf);
        // Bg must end at scale zero after closing, so the next open pops up from nothing to full
        // size again.
        Assert.Equal(Vector3.zero, Game.tzBtn.dialog.Find("Bg").localScale);
    }

    [Fact]
    public void ToolPanel_OpensWithAPopAndClosesFromButtonOrOutside()
    {
        Launch();
        Game.Run("tools");
        Assert.True(Game.panel.gameObject.activeSelf);
        Assert.Equal(Vector3.one, Game.panel.transform.GetChild(0).localScale);
        Game.Run("close");
        Assert.False(Game.panel.gameObject.activeSelf);
        Game.Run("tools");
        Game.Run("outside");
        Assert.False(Game.panel.gameObject.activeSelf);
    }

    [Fact]
    public void Slots_ShowStoredStateAndProgress_UnlockAtTheirNumber()
    {
        PlayerPrefs.SetInt("knifeIndex1state", 1);
        Launch();
        Game.Run("tools");
        // Slot 0 is in use from the seeded state 2, and slot 1 is owned from the stored 1. Slots 2
        // to 4 stay locked.
        Assert.Equal(new[] { KnifeState.USING, KnifeState.UNLOCK, KnifeState.LOCK, KnifeState.LOCK, KnifeState.LOCK }, Game.slots.Select(s => s.state));
        Assert.Equal("0/3", Game.slots[2].text.text);
        Assert.Equal("0/10\n奖励挑战成功", Game.slots[3].text.text);
        Assert.False(Game.slots[0].lockObj.activeSelf);
        Assert.True(Game.slots[2].lockObj.activeSelf);
        // Values at the shown targets (3 videos, 10 challenge wins, and level 50) are expected to
        // unlock every other slot after two frames.
        PlayerPrefs.SetInt("knifeWatch", 3);
        PlayerPrefs.SetInt("jltzTimes", 10);
        PlayerPrefs.SetInt("playerLevel", 50);
        Engine.Frame();
        Engine.Frame();
        Assert.All(Game.slots.Skip(1), s => Assert.Equal(KnifeState.UNLOCK, s.state));
        Assert.Equal("已获得", Game.slots[3].unLockObj.GetComponent<Text>().text);
    }

    [Fact]
    public void EnglishTexts()
    {
        Application.systemLanguage = SystemLanguage.English;
        Launch();
        Game.Run("tools");
        Engine.Frame();
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Equal("Free Rewards", Game.tzBtn.transform.Find("Text (1)").GetComponent<Text>().text);
        // Tools plus one extra frame lets the English texts land on the slots.
        Assert.Equal("LV5\nUNLOCK", Game.slots[1].transform.Find("PlayerLevel").GetComponent<Text>().text);
        Assert.Equal("0/10\nChallenge Success", Game.slots[3].text.text);
        PlayerPrefs.SetInt("tzTimes", 0);
        Game.Run("challenge");
        Assert.Equal("Out of chance? Don't worry!", Dialog("ContentText"));
        Game.Run("outside");
        // With the network off, a video request is expected to show the localized network error
        // instead of an ad.
        Game.Run("net off");
        Game.Run("watch 2");
        Assert.Equal("Network error", Game.canvas.noconnectDialog.Find("NoNetBg/Text").GetComponent<Text>().text);
    }

    [Fact]
    public void Equip_OwnedSlotGoesInUseAndStaysAfterRestart_LockedSlotIgnored()
    {
        PlayerPrefs.SetInt("knifeIndex1state", 1);
        Launch();
        Game.Run("tools");
        // A locked slot ignores select. An owned slot takes the USING state, and the previous one
        // drops back to UNLOCK.
        Game.Run("select 2");
        Assert.Equal(KnifeState.LOCK, Game.slots[2].state);
        Game.Run("select 1");
        Assert.Equal(KnifeState.USING, Game.slots[1].state);
        Assert.Equal(KnifeState.UNLOCK, Game.slots[0].state);
        Assert.Equal("knife1", KnifeSprite);
        Restart();
        Assert.Equal("knife1", KnifeSprite);
        Game.Run("tools");
        Assert.Equal(KnifeState.USING, Game.slots[1].state);
        Assert.Equal(KnifeState.UNLOCK, Game.slots[0].state);
    }

    [Fact]
    public void WatchVideo_CountsTowardTheSlotAndTodaysVideos_ThroughCsjFirst()
    {
        Launch();
        CSJManager csj = GameManager.Instance.csj.GetComponent<CSJManager>();
        // The ad object is captured before the video so the test can show that a fresh one
        // replaces it afterwards.
        object ad = csj.rewardAd;
        Game.Run("tools");
        Game.Run("watch 2");
        Assert.Equal(1, PlayerPrefs.GetInt("knifeWatch"));
        Assert.Equal(1, PlayerPrefs.GetInt("todayWatchTimes"));
        Assert.Equal("1/3", Game.slots[2].text.text);
        Assert.NotNull(csj.rewardAd);
        Assert.NotSame(ad, csj.rewardAd);
    }

    [Fact]
    public void WatchVideo_UnityAdsWithoutACsjAd_NoNetworkOpensTheDialog()
    {
        // The network is cut before launch, so no CSJ ad exists. The first video then fails into
        // the no-connect dialog and adds no progress.
        Game.Run("net off");
        Launch();
        Game.Run("tools");
        Game.Run("watch 2");
        Assert.Equal(0, PlayerPrefs.GetInt("knifeWatch"));
        Assert.True(Game.canvas.noconnectDialog.gameObject.activeSelf);
        Assert.Equal(Vector3.one, Game.canvas.noconnectDialog.GetChild(0).localScale);
        Game.Run("net on");
        // With the network back and rewardAd still null, the video must come through Unity Ads and
        // still count toward the slot.
        Game.Run("watch 2");
        Assert.Equal(1, PlayerPrefs.GetInt("knifeWatch"));
        Assert.Null(GameManager.Instance.csj.GetComponent<CSJManager>().rewardAd);
    }

    [Fact]
    public void BuyByCoin_TakesTheCoinsAndEquips_TooFewBuysNothing()
    {
        // 1e10 coins is enough for slot 4, and the test expects the purchase to leave the balance
        // and the coin text at 0.
        PlayerPrefs.SetFloat("totalCoin", 1e10f);
        Launch();
        Game.Run("tools");
        Game.Run("buy 4");
        Assert.Equal(KnifeState.USING, Game.slots[4].state);
        Assert.Equal(KnifeState.UNLOCK, Game.slots[0].state);
        Assert.Equal(0, PlayerPrefs.GetFloat("totalCoin", -1));
        Assert.Equal("0", Game.canvas.playerText.text);
        Assert.Equal("knife4", KnifeSprite);
        // With no coins left, slot 3 stays locked and slot 4 keeps the USING state.
        Game.Run("buy 3");
        Assert.Equal(KnifeState.LOCK, Game.slots[3].state);
        Assert.Equal(KnifeState.USING, Game.slots[4].state);
    }

    [Fact]
    public void Harvest_TakesRipeCropsOnlyAndTheyRipenAgain()
    {
        Launch();
        // A swipe is expected to cut every ripe crop back to Start and play the "crop" sound
        // twice. Waiting 20 lets them all reach Finish again.
        Game.Run("swipe");
        Assert.All(Game.crops, c => Assert.Equal(State.Start, c.state));
        Assert.Equal(2, Game.knife.cropSound.played.Count);
        Assert.Equal("crop", Game.knife.cropSound.played[0].name);
        Game.Run("wait 20");
        Assert.All(Game.crops, c => Assert.Equal(State.Finish, c.state));
    }
}
