/*
 * Exercises the Title scene through the `Play` helper, as a player would. Each test starts with
 * `Play.Title`, which seeds the random state and sets the profile to name "Tester" with icon 3.
 * The tests then drive the profile, CPU, online and tutorial windows, the volume knob and the
 * link. The assertions read the ends of show lines, such as a sprite tag in angle brackets, a
 * quoted text or an alpha value. A leading `*` on a show line marks it clickable.
 */
using System;
using Xunit;

// The Title scene.
public class TitleTests
{
    [Fact]
    public void ProfileChangesNameAndIconAndAnEmptyNameBecomesAnonymous()
    {
        Play.Title();
        // These values come straight from the `MyInfo("Tester", 3)` that `Play.Title` installs.
        Assert.EndsWith("\"Tester\"", Play.Line("Canvas/PlayerName"));
        Assert.EndsWith("<icon3>", Play.Line("Canvas/PlayerIcon"));
        Play.Do("click Canvas/Profile");
        // The input field shows the current name in brackets, and the current icon is lit.
        Assert.Contains("[Tester]", Play.Line("Canvas/InputWindow/NewName"));
        Assert.NotNull(Play.Line("Canvas/InputWindow/Icon3/Light"));
        // Picking icon 12 moves the light off icon 3; `type` replaces the field text, spaces
        // included.
        Play.Do("click Canvas/InputWindow/Icon12", "type Canvas/InputWindow/NewName いせ 太郎");
        Assert.Null(Play.Line("Canvas/InputWindow/Icon3/Light"));
        Assert.NotNull(Play.Line("Canvas/InputWindow/Icon12/Light"));
        Play.Do("click Canvas/InputWindow/OK");
        Assert.Null(Play.Line("Canvas/InputWindow"));
        Assert.EndsWith("\"いせ 太郎\"", Play.Line("Canvas/PlayerName"));
        Assert.EndsWith("<icon12>", Play.Line("Canvas/PlayerIcon"));

        // `type` with no text empties the field, and an empty name becomes an anonymous name
        // chosen by the icon: icon 20 and icon 12 give different ones.
        Play.Do("click Canvas/Profile", "click Canvas/InputWindow/Icon20", "type Canvas/InputWindow/NewName", "click Canvas/InputWindow/OK");
        Assert.EndsWith("\"匿名MP\"", Play.Line("Canvas/PlayerName"));
        Play.Do("click Canvas/Profile", "click Canvas/InputWindow/Icon12", "type Canvas/InputWindow/NewName", "click Canvas/InputWindow/OK");
        Assert.EndsWith("\"匿名はな組\"", Play.Line("Canvas/PlayerName"));
    }

    [Fact]
    public void CpuOptionsReachTheMatch()
    {
        Play.Title();
        Play.Do("click Canvas/CPU");
        // Level index 0 is selected by default.
        Assert.EndsWith("<radioOn>", Play.Line("Canvas/CPUWindow/RadioLv0"));
        // The radio choices survive closing and reopening the window.
        Play.Do("click Canvas/CPUWindow/RadioLv2", "click Canvas/CPUWindow/RadioSpe1", "click Canvas/CPUWindow/Close", "click Canvas/CPU");
        Assert.EndsWith("<radioOff>", Play.Line("Canvas/CPUWindow/RadioLv0"));
        Assert.EndsWith("<radioOn>", Play.Line("Canvas/CPUWindow/RadioLv2"));
        Assert.EndsWith("<radioOn>", Play.Line("Canvas/CPUWindow/RadioSpe1"));
        Play.Do("click Canvas/CPUWindow/Start", "wait 1");
        Assert.EndsWith("\"スペシャル: 全員なし\"", Play.Line("Canvas/Parent/Option"));
        for (int seat = 0; seat < 4; seat++)
            if (seat != Play.Me) Assert.StartsWith("Lv3", Play.Text(Play.Frame(seat) + "/PlayerName"));
    }

    [Fact]
    public void OnlineRoomNameSwitchesTheBuildButtonAndIsKept()
    {
        Play.Title();
        Play.Do("click Canvas/Online");
        // The default room name is "a", and Build is clickable with it.
        Assert.Contains("[a]", Play.Line("Canvas/OnlineWindow/RoomName"));
        Assert.StartsWith("*", Play.Line("Canvas/OnlineWindow/Build"));
        Play.Do("type Canvas/OnlineWindow/RoomName");
        // An emptied room name leaves Build unclickable, its line starting with a space instead of
        // `*`.
        Assert.StartsWith(" ", Play.Line("Canvas/OnlineWindow/Build"));
        Play.Do("type Canvas/OnlineWindow/RoomName room 7");
        Assert.StartsWith("*", Play.Line("Canvas/OnlineWindow/Build"));
        Play.Do("click Canvas/OnlineWindow/Close");
        Assert.Null(Play.Line("Canvas/OnlineWindow"));
        Play.Do("click Canvas/Online");
        // The typed name is kept after the window is closed.
        Assert.Contains("[room 7]", Play.Line("Canvas/OnlineWindow/RoomName"));
    }

    [Fact]
    public void TutorialPagesStopAtTheEnds()
    {
        Play.Title();
        Func<int, bool> page = i => Play.Line("Canvas/Pictures/Picture" + i) != null;
        // Prev on the first page stays there, and the open tutorial blocks the CPU button.
        Play.Do("click Canvas/HowTo", "click Canvas/Buttons/Prev");
        Assert.True(page(0));
        Assert.Equal("not reachable: Canvas/CPU\n", Play.Do("click Canvas/CPU"));
        Play.Do("click Canvas/Buttons/Next");
        Assert.True(page(1) && !page(0));
        // Page 5 is the last: Next leaves it in place.
        Play.Do("click Canvas/Buttons/Page5", "click Canvas/Buttons/Next");
        Assert.True(page(5) && !page(1));
        Play.Do("enter Canvas/Buttons/Page2");
        // Hovering a page button shows it at alpha 0.4, and leaving resets it to 0.
        Assert.EndsWith("alpha=0.4", Play.Line("Canvas/Buttons/Page2"));
        Play.Do("exit Canvas/Buttons/Page2");
        Assert.EndsWith("alpha=0", Play.Line("Canvas/Buttons/Page2"));
        Play.Do("click Canvas/Buttons/Close");
        Assert.Null(Play.Line("Canvas/Pictures"));
        Play.Do("click Canvas/HowTo");
        // Reopening the tutorial starts again at page 0.
        Assert.True(page(0) && !page(5));
    }

    [Fact]
    public void VolumeKnobFollowsTheMouseAndIsKept()
    {
        Play.Title();
        // While the knob is held, the mouse x drives the volume: 1200 gives full volume, 900 gives
        // mute.
        Play.Do("down Canvas/Volume/Knob", "mouse 1200 10", "wait 1");
        Assert.EndsWith("<high>", Play.Line("Canvas/Volume"));
        Assert.EndsWith("volume=1", Play.Line("Main Camera"));
        Play.Do("mouse 900 10", "wait 1");
        Assert.EndsWith("<mute>", Play.Line("Canvas/Volume"));
        Assert.EndsWith("volume=0", Play.Line("Main Camera"));
        // After `up`, moving the mouse no longer changes the volume set at 1070.
        Play.Do("mouse 1070 10", "wait 1", "up Canvas/Volume/Knob", "mouse 1200 10", "wait 1");
        Assert.EndsWith("<mid>", Play.Line("Canvas/Volume"));
        Assert.EndsWith("volume=0.174", Play.Line("Main Camera"));
        Play.Do("click Canvas/CPU", "click Canvas/CPUWindow/Start", "wait 1");
        // The volume carries over from the Title scene into the match.
        Assert.EndsWith("volume=0.174", Play.Line("Main Camera"));
    }

    [Fact]
    public void LinkOpensTheGamesAddress()
    {
        Play.Title();
        // The link click prints an `OpenURL` line with the game's address.
        Assert.Equal("OpenURL https://games.example/isepre\n", Play.Printed("click Canvas/Link"));
    }
}
