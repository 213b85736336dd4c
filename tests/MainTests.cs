/*
 * Plays seeded matches through the host's text commands and checks the replies, the listed lines,
 * window messages and player state. Each test starts a match with a seed and, where given, a CPU
 * level and special rule. It then clicks paths in the scene, waits ticks, and reads sprite names
 * and texts back from the listing. Some tests write Main.player fields or Main.turn directly
 * before a step, so a case chance would decide is forced. Special spends the human's special
 * through its confirmation, and UnderMayo places the human under Mayo once a turn begins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A match against three CPUs.
public class MainTests
{
    /// <summary>
    /// Path of the open window's message label.
    /// </summary>
    static string Message => Play.Window + "/Message";

    /// <summary>
    /// Clicks the human's Special, checks the confirmation text, then answers with the named window
    /// button, Yes unless told otherwise.
    /// </summary>
    static void Special(string window = "Yes")
    {
        Play.Do("click " + Play.Frame(Play.Me) + "/Special");
        Assert.EndsWith("を発動します。\\nよろしいですか？", Play.Text(Message));
        Play.Do("click " + Play.Window + "/" + window);
    }

    [Fact]
    public void DealThenPlayACardAndTheHandsPassOn()
    {
        Play.Match(3);
        Play.Do("wait 60");
        string early = Play.Cards(Play.Me)[0];
        // Before the choice opens, the hand card is not reachable, so Command answers with the not
        // reachable reply for that path.
        Assert.Equal("not reachable: " + early + "\n", Play.Do("click " + early));
        Assert.True(Play.ToChoice());
        // Deck count after dealing; it falls by four, to 32, once each of the four seats has
        // played one turn.
        Assert.Equal("× 36", Play.Text("Canvas/Parent/DeckNum"));
        for (int seat = 0; seat < 4; seat++)
            Assert.All(Play.Cards(seat), c => Assert.EndsWith(seat == Play.Me ? ">" : "<back>", Play.Line(c)));
        Assert.All(Play.Cards(Play.Me), c => Assert.Matches("<card[0-6]>$", Play.Line(c)));
        string played = Play.Hand(1);
        // Names of the cards left in hand, with the played one removed by name.
        var kept = Play.Cards(Play.Me).Select(Play.Name).Where(c => c != Play.Name(played)).ToList();
        Play.Do("click " + played);
        Assert.True(Play.WaitFor(() => Play.Turn == "Turn 2"));
        for (int seat = 0; seat < 4; seat++)
        {
            // After one turn each seat has exactly one card counted on its field and four left in
            // hand.
            Assert.Equal(1, Enumerable.Range(0, 7).Sum(type => Play.Count(seat, type)));
            Assert.Equal(4, Play.Cards(seat).Count);
        }
        Assert.Equal("× 32", Play.Text("Canvas/Parent/DeckNum"));
        // Hands move forward: seat Me+1 now holds the human's kept cards.
        Assert.Subset(Play.Cards((Play.Me + 1) % 4).Select(Play.Name).ToHashSet(), kept.ToHashSet());
    }

    [Fact]
    public void AWinningSetScoresWithCrownsAndTheRoundIsReplayedTheOtherWay()
    {
        Play.Match(5, special: 1);
        Assert.True(Play.ToChoice());
        int me = Play.Me;
        // Sets kind counts directly, one of kind 0 and three of kind 1, so playing kind 1 next
        // ends the round with the human winning.
        Main.player[me].counter = new[] { 1, 3, 0, 0, 0, 0, 0 };
        Play.PlayAs(1);
        Assert.Equal("Testerの勝利です", Play.NextWindow());
        // Gives the winner display time to appear before its parts are read.
        Play.Do("wait 20");
        Assert.Equal("Tester", Play.Text(Play.Window + "/Winner0/PlayerName"));
        Assert.EndsWith("<icon3>", Play.Line(Play.Window + "/Winner0/PlayerIcon"));
        Assert.EndsWith("<chara1>", Play.Line(Play.Window + "/Winner0/Icon3"));
        Assert.NotNull(Play.Line(Play.Window + "/Winner0/Crown0"));
        // One win lights Heart1 but not Heart2.
        Assert.NotNull(Play.Line(Play.Frame(me) + "/Heart1"));
        Assert.Null(Play.Line(Play.Frame(me) + "/Heart2"));

        // OK restarts the round: the turn is 1 again and field counts are cleared, while the heart
        // stays lit.
        Play.Do("click " + Play.Window + "/OK", "wait 1");
        Assert.Equal("Turn 1", Play.Turn);
        Assert.Equal(0, Play.Count(me, 1));
        Assert.NotNull(Play.Line(Play.Frame(me) + "/Heart1"));
        Assert.True(Play.ToChoice());
        string played = Play.Hand(0);
        var kept = Play.Cards(me).Select(Play.Name).Where(c => c != Play.Name(played)).ToList();
        Play.Do("click " + played);
        Assert.True(Play.WaitFor(() => Play.Turn == "Turn 2"));
        // In the replayed round hands go the other way, to seat Me+3, the previous seat.
        Assert.Subset(Play.Cards((me + 3) % 4).Select(Play.Name).ToHashSet(), kept.ToHashSet());
    }

    [Fact]
    public void IsebuyPlaysAnExtraCardAndComesBackToTheHand()
    {
        Play.Match(11, special: 2);
        Play.FirstCard(0);
        int me = Play.Me;
        Special();
        Assert.StartsWith("[異世界からの召喚]の効果で", Play.Text(Message));
        // Reads the kind from the button's sprite, e.g. a line ending "<card4>" gives 4.
        int chosen = int.Parse(Play.Line(Play.Window + "/Card1").Split("<card")[1].TrimEnd('>'));
        int before = Play.Count(me, chosen);
        Play.Do("click " + Play.Window + "/Card1", "wait 15");
        // The chosen kind gains one on the field while the special's own kind 0 card goes back to
        // hand; when kind 0 is chosen both meet and the count stays at before.
        Assert.Equal(before + 1 - (chosen == 0 ? 1 : 0), Play.Count(me, chosen));
        Assert.Equal(0, Play.Count(me, 0) - (chosen == 0 ? 1 : 0));
        // Exactly one card0 sits in hand, listed without the star, so it cannot be played now.
        Assert.Single(Play.Cards(me), c => Play.Line(c).EndsWith("<card0>") && !Play.Line(c).StartsWith("*"));
        // The lock shows the special is spent.
        Assert.NotNull(Play.Line(Play.Frame(me) + "/Special/Lock"));
        Play.Do("click " + Play.Hand(0));
        Assert.StartsWith("Testerが[異世界からの召喚]を発動しました。対象: ", Play.NextWindow());
    }

    [Theory]
    [InlineData(0, "失敗", 0)]
    [InlineData(10, "成功", 1)]
    public void KonomiGainsAKonomiWithAChanceOfTurnTenths(int turn, string result, int gained)
    {
        Play.Match(12, special: 2);
        Play.FirstCard(1);
        // The chance is turn tenths, so turn 0 always fails and turn 10 always succeeds, whatever
        // the seed.
        Play.Main.turn = turn;
        int before = Play.Count(Play.Me, 1);
        Special();
        Assert.Equal("[泉谷このみ]の獲得に" + result + "しました。", Play.Text(Message));
        Assert.Equal(before + gained, Play.Count(Play.Me, 1));
        Assert.NotNull(Play.Line(Play.Frame(Play.Me) + "/Special/Lock"));
    }

    [Fact]
    public void KohakuKeepsTheOthersFromWinningThisTurn()
    {
        Play.Match(13, special: 2);
        Play.FirstCard(2);
        // Each player counts the opponents whose special is Kohaku.
        Assert.All(Enumerable.Range(0, 4), seat =>
            Assert.Equal(Enumerable.Range(0, 4).Count(other => other != seat && Main.player[other].first == 2), Main.player[seat].otherKohaku));
        // Gives the next seat four of kind 1, a winning count; Kohaku holds that win back this
        // turn, and it lands at turn 3.
        Main.player[(Play.Me + 1) % 4].counter = new[] { 0, 4, 0, 0, 0, 0, 0 };
        Special();
        Play.Do("click " + Play.Hand(0));
        Assert.EndsWith("[水龍の威厳]を発動しました。対戦相手の上がりが制限されます。", Play.NextWindow());
        Play.Do("click " + Play.Window + "/OK");
        Assert.True(Play.ToChoice());
        Assert.Equal("Turn 3", Play.Turn);
        Play.Do("click " + Play.Hand(0));
        Assert.Equal(Main.player[(Play.Me + 1) % 4].playerName + "の勝利です", Play.NextWindow());
    }

    [Fact]
    public void TemariCountsTheChosenKindThreeTurnsLater()
    {
        Play.Match(14, special: 2);
        Play.FirstCard(3);
        int me = Play.Me;
        Special();
        // The Temari window has no button for kind 3.
        Assert.Null(Play.Line(Play.Window + "/Card3"));
        Play.Do("click " + Play.Window + "/Card5");
        Assert.EndsWith("<watch0>", Play.Line(Play.Frame(me) + "/Watch"));
        int before = Play.Count(me, 5);
        // Plays kinds 1, 2 and 4 on three turns; the watch advances to watch1 and watch2, and
        // after the third turn it hides and kind 5 gains one.
        foreach (int type in new[] { 1, 2, 4 })
        {
            Play.PlayAs(type);
            Assert.True(Play.ToChoice());
            if (type < 4) Assert.EndsWith("<watch" + type + ">", Play.Line(Play.Frame(me) + "/Watch"));
        }
        Assert.Null(Play.Line(Play.Frame(me) + "/Watch"));
        Assert.Equal(before + 1, Play.Count(me, 5));
    }

    [Fact]
    public void AmaruReversesTheFlow()
    {
        Play.Match(15, special: 2);
        Play.FirstCard(4);
        Special();
        string played = Play.Hand(0);
        var kept = Play.Cards(Play.Me).Select(Play.Name).Where(c => c != Play.Name(played)).ToList();
        Play.Do("click " + played);
        Assert.EndsWith("流れが逆向きになりました。", Play.NextWindow());
        Play.Do("click " + Play.Window + "/OK", "wait 2");
        // After Amaru the hands pass backward, to seat Me+3.
        Assert.Subset(Play.Cards((Play.Me + 3) % 4).Select(Play.Name).ToHashSet(), kept.ToHashSet());
    }

    [Fact]
    public void HanaPlaysTheClickedCardAsAnyKind()
    {
        Play.Match(16, special: 2);
        Play.FirstCard(5);
        int before = Play.Count(Play.Me, 6);
        Special();
        Play.Do("click " + Play.Hand(0));
        Assert.EndsWith("をどのカードとして出しますか？", Play.Text(Message));
        // Card6 chooses kind 6, so the human's kind 6 count rises by one whatever card was
        // clicked.
        Play.Do("click " + Play.Window + "/Card6");
        Assert.EndsWith("が[恋惡まよ]になりました。", Play.NextWindow());
        Assert.Equal(before + 1, Play.Count(Play.Me, 6));
    }

    [Fact]
    public void MayoMakesTheOpponentsPlayAtRandomNextTurn()
    {
        Play.Match(17, special: 2);
        Play.FirstCard(6);
        Special();
        Play.Do("click " + Play.Hand(0));
        Assert.EndsWith("対戦相手はランダムにカードを出します。", Play.NextWindow());
        Play.Do("click " + Play.Window + "/OK", "wait 1");
        // Every seat but the human's is under Mayo afterwards.
        Assert.All(Enumerable.Range(0, 4), seat => Assert.Equal(seat != Play.Me, Main.player[seat].otherMayo));
    }

    // Waits for the next turn and puts the human under an opponent's Mayo before his choice.
    static string UnderMayo(int turn)
    {
        // The flag is written only once the turn has begun, so it applies to that turn's choice
        // window, whose text is returned.
        Assert.True(Play.WaitFor(() => Play.Turn == "Turn " + turn));
        Main.player[Play.Me].otherMayo = true;
        return Play.NextWindow();
    }

    [Fact]
    public void UnderMayoTheCardPlayedIsRandom()
    {
        Play.Match(18, special: 2);
        Play.FirstCard(0);
        Play.Do("click " + Play.Hand(0));
        // Turn 3 asks about the special and No plays at random; turn 4 answers Yes, going through
        // Mayo's notice to the special's log; turn 5 shows only the random notice.
        Assert.Equal("このターン、出すカードはランダムです。スペシャルを発動しますか？", UnderMayo(3));
        Play.Do("click " + Play.Window + "/No");
        Assert.Equal("このターン、出すカードはランダムです。スペシャルを発動しますか？", UnderMayo(4));
        Play.Do("click " + Play.Window + "/Yes");
        Assert.StartsWith("[小悪魔の悪戯]の効果により", Play.Text(Message));
        Play.Do("click " + Play.Window + "/OK");
        Assert.Equal("このターン、出すカードはランダムです。", Play.Text(Message));
        Play.Do("click " + Play.Window + "/OK");
        Assert.StartsWith("Testerが[異世界からの召喚]を発動しました。", Play.NextWindow());
        Play.Do("click " + Play.Window + "/OK");
        Assert.Equal("このターン、出すカードはランダムです。", UnderMayo(5));
        Play.Do("click " + Play.Window + "/OK");
        Assert.True(Play.WaitFor(() => Play.Turn == "Turn 6"));
    }

    [Fact]
    public void UnderMayoHanaTurnsTheCardIntoAKindAtRandom()
    {
        Play.Match(20, special: 2);
        Assert.True(Play.ToChoice());
        Play.PlayAs(5);
        Assert.Equal("このターン、出すカードはランダムです。スペシャルを発動しますか？", UnderMayo(2));
        Play.Do("click " + Play.Window + "/Yes");
        Assert.Equal("このターン、出すカードはランダムです。", Play.Text(Message));
        Play.Do("click " + Play.Window + "/OK");
        Assert.EndsWith("をどのカードとして出しますか？", Play.Text(Message));
        // The kind chosen is replaced by one drawn from all seven: with this seed, Mayo (6).
        UnityEngine.Random.InitState(6);
        Play.Do("click " + Play.Window + "/Card0");
        Assert.EndsWith("が[恋惡まよ]になりました。", Play.NextWindow());
    }

    [Fact]
    public void CpusUseTheirSpecialsAndLogThem()
    {
        // CPU level 0 and rule 0; the loop plays up to ten turns and returns at the first CPU
        // whose SpecialLight shows.
        Play.Match(19, lv: 0, special: 0);
        for (int turn = 0; turn < 10; turn++)
        {
            Assert.True(Play.ToChoice());
            Play.Do("click " + Play.Hand(0));
            // FirstOrDefault with -1 as the default, so -1 means no CPU lit its special this turn.
            int cpu = Enumerable.Range(0, 4).FirstOrDefault(s => s != Play.Me && Play.Line(Play.Frame(s) + "/SpecialLight") != null, -1);
            if (cpu < 0) continue;
            Assert.Contains(Main.player[cpu].playerName + "が[", Play.NextWindow());
            Play.Do("wait 40");
            Assert.Null(Play.Line(Play.Frame(cpu) + "/SpecialLight"));
            Assert.NotNull(Play.Line(Play.Frame(cpu) + "/Special/Lock"));
            return;
        }
        Assert.Fail("no CPU used a special");
    }

    [Fact]
    public void NotesShowTheDeckAndTheSpecials()
    {
        Play.Match(20, special: 2);
        Play.FirstCard(2);
        Play.Do("enter Canvas/Parent/Deck");
        // The seven deck note lines give counts per kind, summing to 32.
        Assert.Equal(32, Enumerable.Range(0, 7).Sum(i => int.Parse(Play.Text("Canvas/DeckNote/Text" + i))));
        Play.Do("exit Canvas/Parent/Deck", "enter " + Play.Frame(Play.Me) + "/SpecialSlot");
        Assert.Null(Play.Line("Canvas/DeckNote"));
        // The note's newline appears as the escaped backslash and n from the listing.
        Assert.StartsWith("[水龍の威厳](羽奏こはく)\\n", Play.Text("Canvas/SpecialNote/Text"));
        Play.Do("exit " + Play.Frame(Play.Me) + "/SpecialSlot");
        Assert.Null(Play.Line("Canvas/SpecialNote"));
        string card = Play.Hand(0);
        int type = int.Parse(Play.Line(card).Split("<card")[1].TrimEnd('>'));
        Play.Do("enter " + card);
        // Hovering a hand card reuses the special note and names that card's kind from
        // Note.cardName.
        Assert.Contains("(" + Play.Main.GetComponent<Note>().cardName[type] + ")", Play.Text("Canvas/SpecialNote/Text"));
        Play.Do("exit " + card);
        Assert.Null(Play.Line("Canvas/SpecialNote"));
    }

    [Fact]
    public void AWindowHidesBehindTheBlankAndBackAsksToLeave()
    {
        Play.Match(21, special: 2);
        Play.FirstCard(1);
        Special();
        // Hide leaves Blank over the board, so Back is unreachable until Blank is clicked, which
        // brings the window back.
        Play.Do("click " + Play.Window + "/Hide");
        Assert.Null(Play.Line(Play.Window));
        Assert.Equal("not reachable: Canvas/Parent/Back\n", Play.Do("click Canvas/Parent/Back"));
        Play.Do("click Canvas/Parent/Blank");
        Assert.Null(Play.Line("Canvas/Parent/Blank"));
        Play.Do("click " + Play.Window + "/OK", "click Canvas/Parent/Back");
        Assert.NotNull(Play.Line("Canvas/Parent/BackWindow/Message"));
        Play.Do("click Canvas/Parent/BackWindow/Cancel");
        Assert.Null(Play.Line("Canvas/Parent/BackWindow"));
        // OK in the back window loads Title, whose Profile button then exists.
        Play.Do("click Canvas/Parent/Back", "click Canvas/Parent/BackWindow/OK");
        Assert.NotNull(Play.Line("Canvas/Profile"));
    }
}
