using System.Linq;
using UnityEngine;
using Xunit;

// The rules a match rests on: winning sets, reach lamps, the end of a round, the special rules.
public class RuleTests
{
    /// <summary>
    /// Each character is one kind's count, so a count is a single digit from 0 to 9.
    /// </summary>
    static int[] Counter(string digits) => digits.Select(c => c - '0').ToArray();

    static void RoundWith(string counter, int played)
    {
        Play.Match(30, special: 1);
        Assert.True(Play.ToChoice());
        // The counter is set before the card is played, so the played kind counts once more.
        Main.player[Play.Me].counter = Counter(counter);
        Play.PlayAs(played);
    }

    [Theory]
    [InlineData("0300000", 1, true)]   // four of a kind
    [InlineData("0030200", 4, true)]   // two threes
    [InlineData("0111110", 6, true)]   // all six
    [InlineData("3000000", 0, false)]  // Isebuy makes no set
    [InlineData("0220000", 1, false)]  // one three and a pair
    public void WinningSets(string counter, int played, bool wins)
    {
        RoundWith(counter, played);
        // This waits for either a window or the next turn, so a round that is not won does not
        // hang the test.
        Assert.True(Play.WaitFor(() => Play.Line(Play.Window) != null || Play.Turn == "Turn 2"));
        // The ?? covers the case with no window, which counts as no win.
        Assert.Equal(wins, Play.Line(Play.Window + "/Message")?.Contains("Testerの勝利です") ?? false);
    }

    /// <summary>
    /// "0310000" with 2 played gives three of kind 1 and two of kind 2. One more kind 1 makes four,
    /// and one more kind 2 makes a second three.
    /// </summary>
    [Theory]
    [InlineData("0310000", 2, "12")]  // a three: the pairs wait too
    [InlineData("0111100", 5, "6")]   // five kinds: the sixth
    [InlineData("0000000", 3, "")]
    public void ReachLampsLightTheKindsThatWouldWin(string counter, int played, string lamps)
    {
        RoundWith(counter, played);
        Assert.True(Play.WaitFor(() => Play.Turn == "Turn 2"));
        // Each kind index 0 to 6 whose Lamp exists is appended to the string.
        Assert.Equal(lamps, string.Concat(Enumerable.Range(0, 7).Where(j => Play.Line(Play.Frame(Play.Me) + "/FieldIcon" + j + "/Lamp") != null)));
    }

    [Fact]
    public void NoWinnerAfterTurnTenReplaysTheRound()
    {
        Play.Match(31, special: 1);
        Assert.True(Play.ToChoice());
        // At turn 10 the next card played ends the round without a winner.
        Play.Main.turn = 10;
        Play.Do("click " + Play.Hand(0));
        Assert.Equal("決着がつきませんでした", Play.NextWindow());
        Play.Do("click " + Play.Window + "/OK", "wait 1");
        Assert.Equal("Turn 1", Play.Turn);
        Assert.All(Enumerable.Range(0, 4), seat => Assert.Equal(0, Main.player[seat].score));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void SpecialRulesSayWhoHasASpecial(int rule)
    {
        Play.Match(32, special: rule);
        Play.FirstCard(2);
        int cpu = (Play.Me + 1) % 4;
        // Rule 0 gives everyone a special, rule 1 gives none, and rule 2 gives only the human one.
        Assert.Equal(rule != 1, Play.Line(Play.Frame(Play.Me) + "/SpecialLight") != null);
        Play.Do("click " + Play.Frame(Play.Me) + "/Special");
        Assert.Equal(rule != 1, Play.Line(Play.Window) != null);
        Play.Do("click " + Play.Window + "/No");
        // Only rule 0 gives CPUs a special.
        Assert.Equal(rule == 0, Main.player[cpu].ability);
        Play.Do("enter " + Play.Frame(cpu) + "/SpecialSlot");
        Assert.Equal(rule == 0, Play.Line("Canvas/SpecialNote") != null);
        Play.Do("exit " + Play.Frame(cpu) + "/SpecialSlot", "enter " + Play.Hand(0));
        Assert.Equal(rule != 1, Play.Line("Canvas/SpecialNote") != null);
    }

    // Turn 2 against CPUs of the given level, the human's first card of the given kind; the next CPU holds the given special.
    static int NextCpuHolds(int special, int seed, int first, int lv = 1)
    {
        // lv counts from 0, so the default 1 is a Lv2 CPU.
        Play.Match(seed, lv, special: 0);
        Play.FirstCard(first);
        // The next seat wraps, so seat 3 passes to seat 0.
        int cpu = (Play.Me + 1) % 4;
        // first holds the special's kind.
        Main.player[cpu].first = special;
        Main.player[cpu].ability = true;
        return cpu;
    }

    // A Lv1 CPU that can win with a card of its hand keeps its special.
    [Fact]
    public void ACpuThatCanWinKeepsItsSpecial()
    {
        int cpu = NextCpuHolds(4, 36, first: 0, lv: 0);
        Main.player[cpu].counter = Counter("0300000");
        // Every card the CPU holds completes its four of kind 1.
        foreach (string card in Play.Cards(cpu)) Play.CardOf(card).SetCardType(1);
        Play.Do("click " + Play.Hand(0));
        Assert.Null(Play.Line(Play.Frame(cpu) + "/Special/Lock"));
    }

    // A Lv2 CPU's Konomi is used when someone could win: here the human, by the pair of Hana that his Isebuy
    // would play, though Konomi and Kohaku, which would win alone, are not in his hand.
    [Fact]
    public void ACpuSeesTheWinThatAnIsebuyPairWouldGive()
    {
        int cpu = NextCpuHolds(1, 34, first: 0);
        Main.player[Play.Me].counter = Counter("1320000");
        // Every card in the human's hand is kind 5, so no card he holds wins on its own.
        foreach (string card in Play.Clickable(Play.Frame(Play.Me) + "/card")) Play.CardOf(card).SetCardType(5);
        Play.Do("click " + Play.Hand(0));
        Assert.Contains(Main.player[cpu].playerName + "が[猫耳少女の愛嬌]を発動しました。", Play.NextWindow());
    }

    // A Lv2 CPU's Amaru reverses the flow when the kind it would wait for is in the next player's hand.
    [Fact]
    public void ACpuReversesTheFlowWhenTheNextHandHoldsItsWait()
    {
        int cpu = NextCpuHolds(4, 35, first: 0);
        Main.player[cpu].counter = Counter("0310000");
        // Every hand, the next player's included, now holds only kind 2.
        foreach (string card in Enumerable.Range(0, 4).SelectMany(Play.Cards)) Play.CardOf(card).SetCardType(2);
        Play.Do("click " + Play.Hand(0));
        Assert.Contains(Main.player[cpu].playerName + "が[魔法少女の謀略]を発動しました。", Play.NextWindow());
    }

    [Fact]
    public void ACpusHanaIsUsedOnceAndLocked()
    {
        int cpu = NextCpuHolds(5, 33, first: 3);
        Play.Do("click " + Play.Hand(0));
        Assert.NotNull(Play.Line(Play.Frame(cpu) + "/Special/Lock"));
        Assert.False(Main.player[cpu].ability);
        Assert.Contains(Main.player[cpu].playerName + "が[綿毛妖精の魅惑]を発動しました。", Play.NextWindow());
        // A new round forgets the card picked: its Hana then turns the card it picks, not this round's.
        Assert.True(Play.ToChoice());
        Play.Main.turn = 10;
        Play.Do("click " + Play.Hand(0));
        Play.FirstCard(3);
        // Using the special cleared ability, so it is granted again for the second round.
        Main.player[cpu].first = 5;
        Main.player[cpu].ability = true;
        Play.Do("click " + Play.Hand(0));
        Assert.Equal(2, Main.player[cpu].myHanaCard.Count);
    }
}
