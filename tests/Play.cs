using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the start (example/) with typed commands, as a player would.
static class Play
{
    public static string Do(params string[] commands) => string.Concat(commands.Select(Host.Command));

    public static List<string> Show(string under = "") => Do("show " + under).Split('\n').Where(l => l.Length > 0).ToList();

    public static string Line(string path) => Show(path).FirstOrDefault(l => l.Substring(2).Split(' ')[0] == path);

    public static List<string> Clickable(string under = "") =>
        Show(under).Where(l => l.StartsWith("* ")).Select(l => l.Substring(2).Split(' ')[0]).ToList();

    public static Main Main => GameObject.Find("Main Camera").GetComponent<Main>();

    // A new game from the Title scene with the given CPU level and special rule, the match started.
    public static void Match(int seed, int lv = 0, int special = 0, bool toMain = true)
    {
        UnityEngine.Random.InitState(seed);
        Main.myInfo = new MyInfo("Tester", 3);
        Host.Load();
        Do("click Canvas/CPU", "click Canvas/CPUWindow/RadioLv" + lv, "click Canvas/CPUWindow/RadioSpe" + special);
        if (toMain) Do("click Canvas/CPUWindow/Start");
    }

    public static string Frame => "Canvas/Parent/Frame" + Main.playerId;

    // Waits until the human may click a card of his hand, answering windows with OK / No; false once the scene left Main.
    public static bool ToChoice(int max = 3000)
    {
        for (int t = 0; t < max; t++)
        {
            if (GameObject.Find("Parent") == null) return false;
            List<string> reach = Clickable("Canvas/Parent/");
            string answer = reach.FirstOrDefault(p => p == "Canvas/Parent/Window/OK" || p == "Canvas/Parent/Window/No");
            if (answer != null) Do("click " + answer);
            else if (reach.Any(p => p.StartsWith(Frame + "/card"))) return true;
            Do("wait 5");
        }
        return false;
    }

    public static string Hand(int i) => Clickable(Frame + "/card")[i];

    // Plays the first card of the hand each turn until the Result scene.
    public static int ToResult()
    {
        int turns = 0;
        for (; ToChoice(); turns++) Do("click " + Hand(0));
        return turns;
    }
}
