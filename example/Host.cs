// The start: plays the Unity host's part, and no more. There are no Unity scene files here: it builds the scenes
// "Title", "Main" and "Result" in code from the game's classes, binds each handler to its button or pointer event as a
// scene would, loads "Title", runs the engine loop and hands typed commands to the handlers. Art and sound are blank
// placeholders named for what they show (card3, icon12, ...).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Reads one command per line until end of input or a line that trims to "quit". Command's
    /// reply already ends in a newline or is empty, so Write adds none. Any exception a command
    /// throws is printed as "error: " plus its message, and the loop goes on.
    /// </summary>
    public static void Main(string[] args)
    {
        // An optional first argument seeds UnityEngine.Random, so the same seed and commands
        // replay the same match; a non-numeric argument makes int.Parse throw before any scene is
        // built.
        if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
        Load();
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            try { Console.Write(Command(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    /// <summary>
    /// Builders must be registered before the first LoadScene, which looks the name up in
    /// SceneManager.builders; the Start, Retry and OK scene buttons later load "Main" and "Title"
    /// through the same table.
    /// </summary>
    public static void Load()
    {
        SceneManager.builders["Title"] = TitleScene;
        SceneManager.builders["Main"] = MainScene;
        SceneManager.builders["Result"] = ResultScene;
        SceneManager.LoadScene("Title");
    }

    // show [PATH], click|enter|exit|down|up PATH, type PATH TEXT, mouse X Y, wait N
    public static string Command(string line)
    {
        // At most three words: the third keeps the rest of the line with its spaces, so "type
        // Canvas/OnlineWindow/RoomName my room" sets the text "my room". A path word therefore
        // cannot hold a space.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line gives an empty reply, so nothing is printed.
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "show":
                // Without a path the prefix is empty, which every path starts with, so the whole
                // active scene is listed.
                return Show(words.Length > 1 ? words[1] : "");
            case "click": case "enter": case "exit": case "down": case "up": case "type":
                // The first object in drawing order with that exact path wins, so when two objects
                // share a path only the earlier one can be targeted; a missing path word throws
                // and is reported by Main.
                GameObject target = SceneManager.Objects().FirstOrDefault(o => PathOf(o) == words[1]);
                if (target == null) return "no object " + words[1] + "\n";
                // The text is written only when the pointer reaches the field, so an unreachable
                // field keeps its text. The "change" event is then sent, which fires bindings such
                // as Title.SwitchBuildButton on RoomName.
                if (words[0] == "type" && EventSystem.Reaches(target)) target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                // Send answers false when Reaches fails, and the reply names the path; click,
                // enter, exit, down and up pass through unchanged as event names.
                return EventSystem.Send(target, words[0] == "type" ? "change" : words[0]) ? "" : "not reachable: " + words[1] + "\n";
            case "mouse":
                // Only sets the value read through Input.mousePosition; no event is sent.
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                return "";
            case "wait":
                // Runs N engine ticks one by one; zero or a negative count does nothing.
                for (int i = int.Parse(words[1]); i > 0; i--) Engine.Tick();
                return "";
            default:
                return "unknown command: " + words[0] + "\n";
        }
    }

    /// <summary>
    /// Joins names from the root down with "/", e.g. Message under BackWindow under Parent under
    /// Canvas gives "Canvas/Parent/BackWindow/Message"; Command and Show both compare against this
    /// form.
    /// </summary>
    static string PathOf(GameObject o) => o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;

    // The active objects, one a line; "*" marks what a click would reach.
    static string Show(string under)
    {
        // Called before listing, as Send does around each event, so a listing and an event see the
        // scene after the same pending step.
        Engine.StartPending();
        var text = new StringBuilder();
        foreach (GameObject o in SceneManager.Objects())
        {
            string path = PathOf(o);
            // The filter is a plain prefix, so "Canvas/Parent/Deck" also lists
            // Canvas/Parent/DeckNum.
            if (!o.activeInHierarchy || !path.StartsWith(under)) continue;
            // Only objects with a handler component can get the star, and only while Reaches
            // holds; a plain Label is never starred.
            bool handled = o.GetComponent<EventTrigger>() != null || o.GetComponent<Button>() != null || o.GetComponent<InputField>() != null;
            text.Append(handled && EventSystem.Reaches(o) ? "* " : "  ").Append(path);
            // Newlines are written as a backslash and n so each object stays on one line; tests
            // match that escaped form.
            if (o.GetComponent<Text>() is Text label) text.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
            if (o.GetComponent<InputField>() is InputField field) text.Append(" [" + field.text + "]");
            Image image = o.GetComponent<Image>();
            if (image != null && image.sprite != null) text.Append(" <" + image.sprite.name + ">");
            // Alpha is shown only when it differs from 1, with up to two decimals, e.g. the
            // tutorial's transparent page cursors show alpha=0.
            if (image != null && image.color.a != 1) text.Append(" alpha=" + image.color.a.ToString("0.##"));
            // Volume is shown with up to three decimals, e.g. 0.5 prints as 0.5 and 1 as 1.
            if (o.GetComponent<AudioSource>() is AudioSource audio) text.Append(" volume=" + audio.volume.ToString("0.###"));
            text.Append('\n');
        }
        return text.ToString();
    }

    /// <summary>
    /// Position is local to the parent because SetParent is told not to keep world position; an
    /// object made inactive takes its whole subtree out of activeInHierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var o = new GameObject(name);
        if (parent != null) o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Images default to ignoring the pointer, and Reaches refuses a non-raycast Image, so
    /// decorations are never clickable and never count as covers.
    /// </summary>
    static GameObject Picture(GameObject o, string sprite, bool raycast = false)
    {
        Image image = o.AddComponent<Image>();
        image.sprite = new Sprite(sprite);
        image.raycastTarget = raycast;
        return o;
    }

    static GameObject Label(string name, GameObject parent, float x, float y, string text = "")
    {
        GameObject o = Make(name, parent, x, y);
        o.AddComponent<Text>().text = text;
        return o;
    }

    /// <summary>
    /// The field image is a raycast target so the type command can reach it; the InputField's text
    /// starts empty.
    /// </summary>
    static GameObject Field(string name, GameObject parent, float x, float y)
    {
        GameObject o = Picture(Make(name, parent, x, y), "field", true);
        o.AddComponent<InputField>();
        return o;
    }

    /// <summary>
    /// Reuses an existing EventTrigger, so one object collects several bindings, e.g. a card's
    /// click, enter and exit; Fire calls every binding of the fired name in the order added.
    /// </summary>
    static void On<T>(GameObject o, string eventName, T target, Action<T> call) where T : Object
    {
        (o.GetComponent<EventTrigger>() ?? o.AddComponent<EventTrigger>()).Add(eventName, target, call);
    }

    /// <summary>
    /// Adds an EventTrigger click binding, not a Button component, so Button.interactable never
    /// gates these; the sprite defaults to "button".
    /// </summary>
    static GameObject Button<T>(string name, GameObject parent, float x, float y, T target, Action<T> call, string sprite = "button") where T : Object
    {
        GameObject o = Picture(Make(name, parent, x, y), sprite, true);
        On(o, "click", target, call);
        return o;
    }

    /// <summary>
    /// The Scene component stores the name to load; the click binding calls its OnClick.
    /// </summary>
    static GameObject SceneButton(string name, GameObject parent, float x, float y, string sceneName)
    {
        GameObject o = Picture(Make(name, parent, x, y), "button", true);
        Scene scene = o.AddComponent<Scene>();
        scene.sceneName = sceneName;
        On(o, "click", scene, s => s.OnClick());
        return o;
    }

    /// <summary>
    /// The sprite is the lowercased name, e.g. "Tweet" uses "tweet"; the OpenURL component added
    /// here is the target the call receives.
    /// </summary>
    static GameObject LinkButton(string name, GameObject parent, float x, float y, Action<OpenURL> call)
    {
        GameObject o = Picture(Make(name, parent, x, y), name.ToLower(), true);
        On(o, "click", o.AddComponent<OpenURL>(), call);
        return o;
    }

    // Covers the screen: clicks do not reach what is drawn before it.
    static GameObject FullScreen(GameObject o)
    {
        ((RectTransform)o.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return o;
    }

    /// <summary>
    /// A root sized to the screen but with no Image, so Reaches never counts it as a cover.
    /// </summary>
    static GameObject Canvas() => FullScreen(Make("Canvas", null));
    /// <summary>
    /// Starts inactive and non-raycast, with a BackLight component; x places it within its parent
    /// frame.
    /// </summary>
    static GameObject Light(string name, GameObject parent, float x)
    {
        GameObject o = Picture(Make(name, parent, x, 0, false), "light");
        o.AddComponent<BackLight>();
        return o;
    }

    /// <summary>
    /// Names run from name0 to name(count-1), e.g. Sprites("icon", 26) gives icon0 to icon25, with
    /// icon i at index i.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(0, count).Select(i => new Sprite(name + i)).ToArray();
    /// <summary>
    /// Index follows argument order, e.g. radioSprite[0] is radioOff and radioSprite[1] is radioOn.
    /// </summary>
    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();
    /// <summary>
    /// Clips se0 to se(count-1), indexed the same way.
    /// </summary>
    static AudioClip[] Sounds(int count) => Enumerable.Range(0, count).Select(i => new AudioClip("se" + i)).ToArray();

    /// <summary>
    /// Returns camera then canvas as the scene roots. Objects walks roots in that order, and a
    /// screen-sized raycast image covers only what comes before it, so creation order here decides
    /// what stays clickable when a window opens.
    /// </summary>
    static GameObject[] TitleScene()
    {
        GameObject camera = Make("Main Camera", null), canvas = Canvas();
        camera.AddComponent<AudioSource>();
        Title title = canvas.AddComponent<Title>();
        title.iconSprite = Sprites("icon", 26);
        title.radioSprite = Sprites("radioOff", "radioOn");
        title.playerName = Label("PlayerName", canvas, -400, 300);
        title.playerIcon = Picture(Make("PlayerIcon", canvas, -500, 300), "icon0");
        Button("Profile", canvas, -400, 240, title, t => t.OpenInputWindow());
        Button("CPU", canvas, 0, 0, title, t => t.OpenWindowCPU());
        Button("Online", canvas, 0, -80, title, t => t.OpenWindowOnline());

        // Each window is inactive until the Title component shows it; the chained assignment keeps
        // the object both in the field and for parenting the children below.
        GameObject input = title.windowInput = Picture(Make("InputWindow", canvas, active: false), "window");
        title.newName = Field("NewName", input, 0, 200);
        for (int i = 0; i < 26; i++)
        {
            // A for loop shares one i across iterations, so each lambda takes its own copy;
            // without it every icon button would call SelectNewIcon(26).
            int icon = i;
            // Two rows of 13: x = 60*(i%13)-360 and y = 100-80*(i/13), e.g. i=14 sits at (-300,
            // 20) and shows icon14.
            GameObject button = Button("Icon" + i, input, 60 * (i % 13) - 360, 100 - 80 * (i / 13), title, t => t.SelectNewIcon(icon), "icon" + i);
            // Each icon holds a hidden, non-raycast Light child.
            Picture(Make("Light", button, active: false), "light");
        }
        Button("OK", input, 0, -200, title, t => t.CloseInputWindow());

        GameObject cpu = title.windowCPU = Picture(Make("CPUWindow", canvas, active: false), "window");
        for (int i = 0; i < 3; i++)
        {
            // Copied for the same capture reason as icon; both radio rows use n.
            int n = i;
            Button("RadioLv" + i, cpu, 150 * i - 150, 100, title, t => t.SelectLv(n), "radioOff");
            Button("RadioSpe" + i, cpu, 150 * i - 150, 0, title, t => t.SelectSpe(n), "radioOff");
        }
        Button("Close", cpu, 200, -150, title, t => t.CloseWindowCPU());
        SceneButton("Start", cpu, 0, -150, "Main");

        GameObject online = title.windowOnline = Picture(Make("OnlineWindow", canvas, active: false), "window");
        title.roomName = Field("RoomName", online, 0, 150);
        // The change event fires when the type command writes RoomName, so the build button is
        // re-evaluated after each edit.
        On(title.roomName, "change", title, t => t.SwitchBuildButton());
        title.roomPass = Field("RoomPass", online, 0, 80);
        // Plain non-raycast radio pictures with no handler.
        for (int i = 0; i < 3; i++) Picture(Make("RadioSpe" + i, online, 150 * i - 150, 0), "radioOff");
        // Build has a real Button component, so Reaches follows its interactable flag; no click
        // binding is added to it here.
        title.roomBuildButton = Picture(Make("Build", online, 0, -150), "build", true);
        title.roomBuildButton.AddComponent<Button>();
        Button("Close", online, 200, -150, title, t => t.CloseWindowOnline());
        VolumeKnob(canvas, camera);
        LinkButton("Link", canvas, 550, 300, u => u.OpenAddress("https://games.example/isepre"));
        Tutorial tutorial = canvas.AddComponent<Tutorial>();
        Button("HowTo", canvas, 0, -160, tutorial, t => t.OpenTutorial());
        // The backdrop is full-screen and a raycast target, so while it is active nothing drawn
        // earlier is reachable. The Buttons holder made next is drawn after it and stays
        // clickable.
        tutorial.pictures = FullScreen(Picture(Make("Pictures", canvas, active: false), "tutorial", true));
        // Six page pictures, all hidden at first and non-raycast.
        tutorial.picture = Enumerable.Range(0, 6).Select(i => Picture(Make("Picture" + i, tutorial.pictures, active: false), "tutorial" + i)).ToArray();
        tutorial.buttons = Make("Buttons", canvas, active: false);
        tutorial.button = Enumerable.Range(0, 6).Select(i =>
        {
            // The Select index is a fresh parameter per call, so these lambdas capture it without
            // a copy; pages sit at x = 100*i-250, from -250 to 250.
            GameObject page = Button("Page" + i, tutorial.buttons, 100 * i - 250, -300, tutorial, t => t.Jump(i), "cursor");
            // Transparent but still a raycast target, so the page cursor is invisible yet receives
            // click, enter and exit.
            page.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            On(page, "enter", tutorial, t => t.CursorOn(i));
            On(page, "exit", tutorial, t => t.CursorOff(i));
            return page;
        }).ToArray();
        Button("Prev", tutorial.buttons, -500, 0, tutorial, t => t.Prev());
        Button("Next", tutorial.buttons, 500, 0, tutorial, t => t.Next());
        Button("Close", tutorial.buttons, 550, 300, tutorial, t => t.CloseTutorial());
        return new[] { camera, canvas };
    }

    // The volume icon and its knob (Slider), on the camera's AudioSource.
    static void VolumeKnob(GameObject canvas, GameObject camera)
    {
        // The knob is a child of the volume icon, so it sits at the icon's position; only the knob
        // is a raycast target.
        GameObject volume = Picture(Make("Volume", canvas, 400, -300), "volume");
        GameObject knob = Picture(Make("Knob", volume), "knob", true);
        Slider slider = knob.AddComponent<Slider>();
        slider.audioObj = camera;
        slider.volume = volume;
        // Order matters by index: mute, low, mid, high.
        slider.volSprite = Sprites("mute", "low", "mid", "high");
        // Press and release are separate bindings, so the knob is pressed with the down command
        // and let go with up.
        On(knob, "down", slider, s => s.OnClick());
        On(knob, "up", slider, s => s.OnRelease());
    }

    /// <summary>
    /// Main and Note sit on the camera and are the targets of the frame, deck and window bindings;
    /// the card, window and winner prefabs are kept out of the returned roots.
    /// </summary>
    static GameObject[] MainScene()
    {
        GameObject camera = Make("Main Camera", null), canvas = Canvas();
        Main main = camera.AddComponent<Main>();
        Note note = camera.AddComponent<Note>();
        camera.AddComponent<AudioSource>();
        GameObject parent = main.parent = Make("Parent", canvas);
        // Seat f sits at (x[f], y[f]): 0 at the bottom, 1 right, 2 top, 3 left.
        float[] x = { 0, 420, 0, -420 }, y = { -230, 0, 230, 0 };
        for (int f = 0; f < 4; f++)
        {
            // Copied for capture, as in TitleScene.
            int seat = f;
            GameObject frame = Picture(Make("Frame" + f, parent, x[f], y[f]), "frame");
            Light("BackLight", frame, 0);
            // The Special button starts with the "empty" sprite and a hidden Lock child.
            GameObject special = Button("Special", frame, 200, 0, main, m => m.SpecialWindow(seat), "empty");
            Picture(Make("Lock", special, active: false), "lock");
            Light("SpecialLight", frame, 200);
            // SpecialSlot lies over the Special button at the same spot and is a raycast target.
            // It still does not block clicks on Special, because Reaches counts only covers as
            // large as the screen.
            GameObject slot = Picture(Make("SpecialSlot", frame, 200, 0), "slot", true);
            On(slot, "enter", note, n => n.OnSpecialNoteRight(seat));
            On(slot, "exit", note, n => n.OffSpecialNote());
            Picture(Make("Watch", frame, active: false), "watch0");
            Label("PlayerName", frame, -100, 90);
            Picture(Make("PlayerIcon", frame, -170, 90), "icon0");
            // Seven kind icons per frame at x = 50*j-150, each with a count label starting at "0"
            // and a hidden lamp.
            for (int j = 0; j < 7; j++)
            {
                GameObject icon = Picture(Make("FieldIcon" + j, frame, 50 * j - 150, 40), "chara" + j);
                Label("FieldNum", icon, 15, -15, "0");
                Picture(Make("Lamp", icon, active: false), "lamp");
            }
            // Three hidden hearts at x 60, 80 and 100.
            for (int k = 0; k < 3; k++) Picture(Make("Heart" + k, frame, 60 + 20 * k, 90, false), "heart");
        }
        Label("Option", parent, 450, 330);
        main.turnNum = Label("Turn", parent, -450, 330);
        // The deck image is a raycast target, so enter and exit reach it for the deck note.
        main.deckObj = Picture(Make("Deck", parent, -200, 0), "back", true);
        On(main.deckObj, "enter", note, n => n.OnDeckNote());
        On(main.deckObj, "exit", note, n => n.OffDeckNote());
        main.deckNum = Label("DeckNum", parent, -200, -70);
        main.flow = Picture(Make("Flow", parent, 200, 0), "flow");
        Button("Back", parent, -580, 330, main, m => m.OpenBack());
        // Full-screen and raycast: when shown it blocks Back and everything drawn before it. Its
        // own Message, OK and Cancel come after it and stay reachable.
        GameObject back = FullScreen(Picture(Make("BackWindow", parent, active: false), "window", true));
        Label("Message", back, 0, 50, "タイトルに戻りますか？");
        SceneButton("OK", back, -100, -50, "Title");
        Button("Cancel", back, 100, -50, main, m => m.CancelBack());
        // Made after BackWindow, so when shown Blank covers the whole Parent subtree drawn before
        // it, Back and the back window included; it starts hidden only because SetActive(false)
        // follows.
        main.blank = FullScreen(Button("Blank", parent, 0, 0, main, m => m.ShowWindow(), "blank"));
        main.blank.SetActive(false);

        VolumeKnob(canvas, camera);
        // Notes sit under Canvas after Parent, so they draw over the frames; being non-raycast,
        // they block nothing.
        note.deckNote = Picture(Make("DeckNote", canvas, active: false), "note");
        // Seven lines at y = 60-20*i, from 60 down to -60.
        note.deckText = Enumerable.Range(0, 7).Select(i => Label("Text" + i, note.deckNote, 0, 60 - 20 * i)).ToArray();
        note.specialNote = Picture(Make("SpecialNote", canvas, active: false), "note");
        note.specialText = Label("Text", note.specialNote, 0, 0);

        // Made without a parent and not returned as a root, so Objects never lists the prefab
        // itself; only its instances can appear.
        main.cardPrefab = Picture(Make("Card", null), "back");
        Card card = main.cardPrefab.AddComponent<Card>();
        On(main.cardPrefab, "click", card, c => c.OnClick());
        On(main.cardPrefab, "enter", card, c => c.OnEnter());
        On(main.cardPrefab, "exit", card, c => c.OnExit());
        // Nine windows indexed 0 to 8; Select passes the index as n.
        main.windowPrefab = Enumerable.Range(0, 9).Select(WindowPrefab).ToArray();
        main.winnerPrefab = WinnerPrefab();
        main.cardSprite = Sprites("card", 7);
        main.iconSprite = Sprites("icon", 26);
        main.watchSprite = Sprites("watch", 3);
        main.empty = new Sprite("empty");
        main.sound = Sounds(3);
        return new[] { camera, canvas };
    }

    static GameObject WindowPrefab(int n)
    {
        // Every window covers the screen and takes the pointer, so while one is open only its own
        // buttons, drawn after it, are reachable.
        GameObject window = FullScreen(Picture(Make("Window", null), "window", true));
        Window w = window.AddComponent<Window>();
        Label("Message", window, 0, 100);
        // Buttons by n: 0 and 1 get OK and Hide, 2 and 3 Yes and No, 4 a random-pick OK, 5 four
        // face-down cards and No, 6 OK, 7 seven kinds, 8 and above six kinds.
        switch (n)
        {
            case 0:
            case 1:
                Button("OK", window, -100, -200, w, o => o.CloseWindow());
                Button("Hide", window, 100, -200, w, o => o.HideWindow());
                break;
            case 2:
            case 3:
                Button("Yes", window, -100, -200, w, o => o.ConfirmSpecial());
                // The cast gives the conditional a delegate type; n == 2 closes on No, while n ==
                // 3 falls back to CallPickRandom.
                Button("No", window, 100, -200, w, n == 2 ? (Action<Window>)(o => o.CloseWindow()) : o => o.CallPickRandom());
                break;
            case 4:
                Button("OK", window, 0, -200, w, o => o.CallPickRandom());
                break;
            case 5:
                for (int i = 0; i < 4; i++)
                {
                    int pos = i;
                    // Cards at x = 120*i-180: -180, -60, 60, 180.
                    Button("Card" + i, window, 120 * i - 180, 0, w, o => o.CallActivateV(pos), "back");
                }
                Button("No", window, 0, -200, w, o => o.CloseWindow());
                break;
            case 6:
                Button("OK", window, 0, -200, w, o => o.CallActivateV(0));
                break;
            default:
                for (int i = 0; i < 7; i++)
                {
                    int type = i;
                    // n == 7 offers all seven kinds to CallActivateHana; otherwise kind 3 gets no
                    // button, so no Card3 path exists in that window.
                    if (n == 7) Button("Card" + i, window, 120 * i - 360, 0, w, o => o.CallActivateHana(type), "card" + i);
                    else if (i != 3) Button("Card" + i, window, 120 * i - 360, 0, w, o => o.CallActivateTemari(type), "card" + i);
                }
                break;
        }
        return window;
    }

    /// <summary>
    /// Six kind icons show chara1 to chara6, and four hidden crowns crown1 to crown4; iconSprite is
    /// zero-based, so iconSprite[0] is chara1.
    /// </summary>
    static GameObject WinnerPrefab()
    {
        GameObject o = Make("Winner", null);
        Winner winner = o.AddComponent<Winner>();
        Picture(Make("PlayerIcon", o, 0, 60), "icon0");
        Label("PlayerName", o, 0, 100);
        winner.icon = Enumerable.Range(0, 6).Select(i => Picture(Make("Icon" + i, o), "chara" + (i + 1))).ToArray();
        winner.crown = Enumerable.Range(0, 4).Select(i => Picture(Make("Crown" + i, o, 0, 30, false), "crown" + (i + 1))).ToArray();
        winner.iconSprite = Enumerable.Range(1, 6).Select(i => new Sprite("chara" + i)).ToArray();
        return o;
    }

    /// <summary>
    /// Only a canvas root; Result and the AudioSource sit on it.
    /// </summary>
    static GameObject[] ResultScene()
    {
        GameObject canvas = Canvas();
        Result result = canvas.AddComponent<Result>();
        canvas.AddComponent<AudioSource>();
        // Indexed from last place up: frameSprite[0] is frame4th and frameSprite[3] is frame1st.
        result.frameSprite = Sprites("frame4th", "frame3rd", "frame2nd", "frame1st");
        result.iconSprite = Sprites("icon", 26);
        result.charaIconSprite = Sprites("chara", 7);
        result.sound = Sounds(5);
        // The index is the number of kinds shown. 0 gives presenNone with no icons; 1 to 3 give
        // presen with that many chara0 icons at x = 60*j-60; 4 gives presenAll with none, since
        // the loop needs kinds < 4. E.g. kinds 2 puts icons at -60 and 0.
        result.presenPrefab = Enumerable.Range(0, 5).Select(kinds =>
        {
            GameObject presen = Picture(Make("Presen", null), kinds == 0 ? "presenNone" : kinds == 4 ? "presenAll" : "presen");
            for (int j = 0; j < kinds && kinds < 4; j++) Picture(Make("Icon" + j, presen, 60 * j - 60, 0), "chara0");
            return presen;
        }).ToArray();
        for (int i = 0; i < 4; i++)
        {
            int pos = i;
            // Frames at y = 200-130*i: 200, 70, -60, -190.
            GameObject frame = Picture(Make("Frame" + i, canvas, 0, 200 - 130 * i), "frame");
            Picture(Make("PlayerIcon", frame, -300, 0), "icon0");
            Label("PlayerName", frame, -150, 0);
            Label("Rank", frame, -450, 0);
            Label("Point", frame, 150, 0);
            // Statistics starts hidden; pos is copied so each frame opens its own stats.
            Button("Statistics", frame, 350, 0, result, r => r.OpenStat(pos)).SetActive(false);
        }
        SceneButton("Retry", canvas, -200, -320, "Main");
        LinkButton("Tweet", canvas, 200, -320, u => u.OpenTwitter());
        // Drawn over the frames, Retry and Tweet until Result reveals each just above it.
        FullScreen(Picture(Make("BackGround", canvas), "background", true));
        // Made after BackGround, so the stat window draws over it and, when shown, blocks every
        // earlier object.
        GameObject stat = FullScreen(Picture(Make("StatWindow", canvas, active: false), "window", true));
        Label("Message", stat, 0, 200);
        foreach (string pick in new[] { "FirstPick", "AllPick" })
        {
            // Rows at y -20 and -120, each with seven kind icons carrying a Text label 40 below.
            GameObject row = Make(pick, stat, 0, pick == "FirstPick" ? -20 : -120);
            for (int j = 0; j < 7; j++) Label("Text", Picture(Make("Icon" + j, row, 80 * j - 240, 0), "chara" + j), 0, -40);
        }
        Button("Close", stat, 300, 200, result, r => r.CloseStat());
        Label("Option", canvas, 450, 330);
        return new[] { canvas };
    }
}
