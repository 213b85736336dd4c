using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the start (example/) with typed commands, as a player would.
static class Play
{
    public static string Do(params string[] commands) => string.Concat(commands.Select(Host.Command));

    // What a command prints to the console (the stand-in's Application.OpenURL prints the address).
    public static string Printed(string command)
    {
        // Console output is process-wide, so it is put back in finally even if the command throws.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { Do(command); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    /// <summary>
    /// Empty lines are dropped, including the one after the last newline.
    /// </summary>
    public static List<string> Show(string under = "") => Do("show " + under).Split('\n').Where(l => l.Length > 0).ToList();

    // The show line of an active object, null when it is not shown.
    public static string Line(string path) => Show(path).FirstOrDefault(l => (l.Substring(2) + " ").StartsWith(path + " "));

    /// <summary>
    /// The label text is the part between the first pair of quotes. A path that is not shown makes
    /// Line null, and this throws.
    /// </summary>
    public static string Text(string path) => Line(path).Split('"')[1];

    public static List<string> Clickable(string under = "") =>
        Show(under).Where(l => l.StartsWith("* ")).Select(l => l.Substring(2).Split(' ')[0]).ToList();

    public static void Title(int seed = 1)
    {
        _ = Main.myInfo; // Main's first use draws a number (its default MyInfo): not after the seed, in the first test only
        UnityEngine.Random.InitState(seed);
        Main.myInfo = new MyInfo("Tester", 3);
        Host.Load();
    }

    // A match against CPUs of the level and special rule chosen in the Title scene.
    public static void Match(int seed, int lv = 0, int special = 0)
    {
        Title(seed);
        // Opens the CPU window, picks the level and the special rule, then starts Main.
        Do("click Canvas/CPU", "click Canvas/CPUWindow/RadioLv" + lv, "click Canvas/CPUWindow/RadioSpe" + special, "click Canvas/CPUWindow/Start");
    }

    public static Main Main => GameObject.Find("Main Camera").GetComponent<Main>();
    public static int Me => Main.playerId;
    public static string Frame(int seat) => "Canvas/Parent/Frame" + seat;
    public static string Window => "Canvas/Parent/Window";

    public static bool WaitFor(Func<bool> done, int ticks = 2000)
    {
        // The check comes before each tick: a condition already true costs no tick, and at most
        // ticks ticks run.
        for (int t = 0; t < ticks; t++, Do("wait 1")) if (done()) return true;
        return false;
    }

    // Waits until the human may click a card of his hand, answering windows with OK / No; false once Main is left.
    public static bool ToChoice(int max = 3000)
    {
        for (int t = 0; t < max; t++)
        {
            // Parent exists only in Main, so its absence means the match has ended.
            if (GameObject.Find("Parent") == null) return false;
            List<string> reach = Clickable("Canvas/Parent/");
            // Any OK or No in the window is answered first. A card of his hand counts only once no
            // window is waiting.
            string answer = reach.FirstOrDefault(p => p == Window + "/OK" || p == Window + "/No");
            if (answer != null) Do("click " + answer);
            else if (reach.Any(p => p.StartsWith(Frame(Me) + "/card"))) return true;
            Do("wait 5");
        }
        return false;
    }

    public static List<string> Cards(int seat) => Show(Frame(seat) + "/card").Select(l => l.Substring(2).Split(' ')[0]).ToList();

    public static string Hand(int i) => Clickable(Frame(Me) + "/card")[i];

    /// <summary>
    /// The path is made relative to Parent by dropping "Canvas/Parent/".
    /// </summary>
    public static Card CardOf(string path) => GameObject.Find("Parent").transform.Find(path.Substring("Canvas/Parent/".Length)).GetComponent<Card>();

    // Plays a card of his hand as the given kind (turned into it as Hana's ability does).
    public static void PlayAs(int type, int i = 0)
    {
        string card = Hand(i);
        // The kind is changed before the click, so the card is played as that kind.
        CardOf(card).SetCardType(type);
        Do("click " + card);
    }

    public static string Turn => Text("Canvas/Parent/Turn");
    public static int Count(int seat, int type) => int.Parse(Text(Frame(seat) + "/FieldIcon" + type + "/FieldNum"));

    // Turn 1 played with a card of the given kind, which becomes the human's special; waits for his turn 2.
    public static void FirstCard(int type)
    {
        Assert.True(ToChoice());
        PlayAs(type);
        Assert.True(ToChoice());
    }

    // The message of the next window Main opens.
    public static string NextWindow()
    {
        Assert.True(WaitFor(() => Line(Window + "/Message") != null));
        return Text(Window + "/Message");
    }

    public static string Name(string path) => path.Substring(path.LastIndexOf('/') + 1);

    // Plays the first card of the hand each turn until the Result scene.
    public static int ToResult()
    {
        int turns = 0;
        for (; ToChoice(); turns++) Do("click " + Hand(0));
        return turns;
    }
}
