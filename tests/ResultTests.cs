/*
 * Drives the Result scene through typed commands, much as a player would. One test plays a whole
 * CPU match to the end. The others use `ToResult`, which rigs `Main.player` after the human's
 * first choice so that one Konomi card wins the round. The tests then check the ranking reveal,
 * the statistics window, and the Retry and Tweet buttons. Scores and counters are static game
 * state, so they are set only after `Play.Match` has loaded the match.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The Result scene, and a whole match that reaches it.
public class ResultTests
{
    [Fact]
    public void AWholeCpuMatchEndsInTheRanking()
    {
        Play.Match(7, lv: 2, special: 0);
        // `ToResult` plays the first card of the hand each turn and counts the turns until `Main`
        // is left.
        Assert.True(Play.ToResult() > 3);
        Assert.Contains(Main.player, p => p.score >= 3);
        // The 130 ticks let the ranking reveal finish, the same total as the 20 + 110 waited in
        // the ranking test.
        Play.Do("wait 130");
        Assert.Equal("1st.", Play.Text("Canvas/Frame0/Rank"));
        Assert.Equal(Main.player.Max(p => p.score) + "点", Play.Text("Canvas/Frame0/Point"));
    }

    // The human, at 2 points (after an all-six presentation when asked), wins with four Konomi; the others have the given scores.
    static void ToResult(int[] others, bool allSix = false)
    {
        Play.Match(40, special: 1);
        Assert.True(Play.ToChoice());
        int me = Play.Me;
        // Non-human seats take `others` in seat order, so `others` needs exactly three scores.
        for (int seat = 0, i = 0; seat < 4; seat++) Main.player[seat].score = seat == me ? 2 : others[i++];
        if (allSix) Main.player[me].presen.Add(new List<int> { 1, 2, 3, 4, 5, 6 });
        // Index 1 holds three Konomi on the field, so the Konomi played next makes four of a kind
        // and lifts the human from 2 to 3 points.
        Main.player[me].counter = new[] { 0, 3, 0, 0, 0, 0, 0 };
        Play.PlayAs(1);
        Assert.Equal("Testerの勝利です", Play.NextWindow());
        // OK closes the win window, and one tick later the Result scene is up.
        Play.Do("click " + Play.Window + "/OK", "wait 1");
        Assert.NotNull(Play.Line("Canvas/BackGround"));
    }

    [Fact]
    public void RankingRevealsThePlayersOneByOneTiesSharingARank()
    {
        ToResult(new[] { 1, 0, 1 });
        Assert.Equal("スペシャル: 全員なし", Play.Text("Canvas/Option"));
        // Retry is not clickable until the reveal ends, so `Do` returns the not-reachable message.
        Assert.Equal("not reachable: Canvas/Retry\n", Play.Do("click Canvas/Retry"));
        // Twenty ticks into the reveal, the show listing places `Frame3` after `BackGround` and
        // `Frame0` before it.
        Play.Do("wait 20");
        var order = Play.Show("Canvas/").Select(l => l.Substring(2).Split(' ')[0]).ToList();
        Assert.True(order.IndexOf("Canvas/Frame3") > order.IndexOf("Canvas/BackGround"));
        Assert.True(order.IndexOf("Canvas/Frame0") < order.IndexOf("Canvas/BackGround"));
        Play.Do("wait 110");
        // Scores 3, 1, 1, 0 give the tied ones a shared "2nd." and skip to "4th.", with frame
        // sprites matching.
        string[] ranks = { "1st.", "2nd.", "2nd.", "4th." }, points = { "3点", "1点", "1点", "0点" }, frames = { "frame1st", "frame2nd", "frame2nd", "frame4th" };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(ranks[i], Play.Text("Canvas/Frame" + i + "/Rank"));
            Assert.Equal(points[i], Play.Text("Canvas/Frame" + i + "/Point"));
            Assert.EndsWith("<" + frames[i] + ">", Play.Line("Canvas/Frame" + i));
            Assert.StartsWith("*", Play.Line("Canvas/Frame" + i + "/Statistics"));
        }
        Assert.Equal("Tester", Play.Text("Canvas/Frame0/PlayerName"));
        Assert.StartsWith("*", Play.Line("Canvas/Retry"));
        Assert.StartsWith("*", Play.Line("Canvas/Tweet"));
    }

    [Fact]
    public void StatisticsShowPresentationsAndCardsPlayed()
    {
        ToResult(new[] { 0, 0, 0 }, true);
        Play.Do("wait 130", "click Canvas/Frame0/Statistics");
        // With `allSix`, `Presen0` is the added all-six presentation and `Presen1` starts with
        // kind 1.
        Assert.Equal("Testerのプレゼン内容: ", Play.Text("Canvas/StatWindow/Message"));
        Assert.EndsWith("<chara1>", Play.Line("Canvas/StatWindow/Presen1/Icon0"));
        Assert.EndsWith("<presenAll>", Play.Line("Canvas/StatWindow/Presen0"));
        // One Konomi was picked first; the three placed in the counter plus the one played make
        // four.
        Assert.Equal("1", Play.Text("Canvas/StatWindow/FirstPick/Icon1/Text"));
        Assert.Equal("4", Play.Text("Canvas/StatWindow/AllPick/Icon1/Text"));
        Play.Do("click Canvas/StatWindow/Close");
        Assert.Null(Play.Line("Canvas/StatWindow"));
        Play.Do("click Canvas/Frame3/Statistics");
        // A player with no presentation gets a single `Presen` entry marked none and nothing
        // numbered.
        Assert.EndsWith("<presenNone>", Play.Line("Canvas/StatWindow/Presen"));
        Assert.Null(Play.Line("Canvas/StatWindow/Presen1"));
    }

    [Fact]
    public void RetryPlaysAgainAndTweetOpensTheShareAddress()
    {
        ToResult(new[] { 0, 0, 0 });
        Play.Do("wait 130");
        // `Printed` captures what the click writes to the console, here the share request.
        Assert.StartsWith("OpenURL https://twitter.com/intent/tweet?&text=%23いせプレ", Play.Printed("click Canvas/Tweet"));
        Play.Do("click Canvas/Retry", "wait 1");
        Assert.Equal("Turn 1", Play.Turn);
        Assert.All(Main.player, p => Assert.Equal(0, p.score));
    }
}
