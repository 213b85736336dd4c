/*
 * Runs the title screen. It shows the saved name and icon from Main.myInfo and opens three windows
 * that edit those settings: name and icon input, CPU options, and online room entry. Choices are
 * written into the static Main.myInfo, some at once by the radio handlers and others when a window
 * closes. MyInfo holds these settings, with defaults for a new player.
 */
using UnityEngine;
using UnityEngine.UI;

public struct MyInfo
{
    public double playerId;
    public string playerName;
    public int iconId;
    public int cpuLv;
    public int special;
    public string roomName;
    public string roomPass;
    public MyInfo(string name, int icon)
    {
        // The id is a random value in [0, 1]; the room name defaults to "a" and the password to
        // empty.
        this.playerId = Random.value;
        this.playerName = name;
        this.iconId = icon;
        this.cpuLv = 0;
        this.special = 0;
        this.roomName = "a";
        this.roomPass = "";
    }
}

public class Title : MonoBehaviour
{
    public GameObject playerName;
    public GameObject playerIcon;
    public GameObject windowInput;
    public GameObject newName;
    public GameObject windowCPU;
    public GameObject windowOnline;
    public GameObject roomName;
    public GameObject roomPass;
    public GameObject roomBuildButton;
    private int newIcon;
    /// <summary>
    /// One fan name per character, looked up from the icon id in CloseInputWindow.
    /// </summary>
    public static string[] fanName = { "リスナー", "この民", "わか僧", "てまりすと", "MP", "はな組", "ま族" };

    public Sprite[] iconSprite;
    public Sprite[] radioSprite;

    private void Start()
    {
        playerName.GetComponent<Text>().text = Main.myInfo.playerName;
        playerIcon.GetComponent<Image>().sprite = iconSprite[Main.myInfo.iconId];
        newIcon = Main.myInfo.iconId;
    }

    public void OpenInputWindow()
    {
        if (windowInput.activeSelf) return; //既に表示されている場合は開かない
        windowInput.SetActive(true);
        newName.GetComponent<InputField>().text = Main.myInfo.playerName;
        // Each icon button has a Light child that marks the current choice; SelectNewIcon moves
        // the mark by turning the old Light off and the new one on.
        windowInput.transform.Find("Icon" + newIcon + "/Light").gameObject.SetActive(true);
    }
    public void CloseInputWindow()
    {
        string setName = newName.GetComponent<InputField>().text;
        // An empty name is replaced by an anonymous name chosen from the icon. Ids up to 13 use
        // the id mod 7, and higher ids use (id - 14) / 2 + 1. For example, icon 9 gives fan 2 and
        // icon 17 gives 3 / 2 + 1 = 2. Ids must stay below 26 to keep the index within the seven
        // names.
        if (setName.Length == 0)
        {
            int fan = newIcon % 7;
            if (newIcon > 13) fan = (newIcon - 14) / 2 + 1;
            setName = "匿名" + fanName[fan];
        }
        // Name and icon reach Main.myInfo only here; SelectNewIcon just moves the highlight.
        Main.myInfo.playerName = setName;
        Main.myInfo.iconId = newIcon;
        playerName.GetComponent<Text>().text = Main.myInfo.playerName;
        playerIcon.GetComponent<Image>().sprite = iconSprite[Main.myInfo.iconId];
        windowInput.SetActive(false);
    }
    public void SelectNewIcon(int icon)
    {
        windowInput.transform.Find("Icon" + newIcon + "/Light").gameObject.SetActive(false);
        newIcon = icon;
        windowInput.transform.Find("Icon" + newIcon + "/Light").gameObject.SetActive(true);
    }

    public void OpenWindowCPU()
    {
        if (windowCPU.activeSelf) return; //既に表示されている場合は開かない
        windowCPU.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            // Radio sprite 1 marks the selected option and sprite 0 the others, for three levels
            // and three special settings.
            windowCPU.transform.Find("RadioLv" + i).GetComponent<Image>().sprite = radioSprite[(i == Main.myInfo.cpuLv) ? 1 : 0];
            windowCPU.transform.Find("RadioSpe" + i).GetComponent<Image>().sprite = radioSprite[(i == Main.myInfo.special) ? 1 : 0];
        }
    }

    public void CloseWindowCPU()
    {
        windowCPU.SetActive(false);
    }

    public void OpenWindowOnline()
    {
        if (windowOnline.activeSelf) return; //既に表示されている場合は開かない
        windowOnline.SetActive(true);
        roomName.GetComponent<InputField>().text = Main.myInfo.roomName;
        // Sets the build button for the prefilled room name, since it is enabled only when the
        // name is non-empty.
        SwitchBuildButton();
        for (int i = 0; i < 3; i++) windowOnline.transform.Find("RadioSpe" + i).GetComponent<Image>().sprite = radioSprite[(i == Main.myInfo.special) ? 1 : 0];
    }

    public void CloseWindowOnline()
    {
        // The typed room name is saved only when the window closes.
        Main.myInfo.roomName = roomName.GetComponent<InputField>().text;
        windowOnline.SetActive(false);
    }

    public void SwitchBuildButton()
    {
        if (roomName.GetComponent<InputField>().text.Length > 0) roomBuildButton.GetComponent<Button>().interactable = true;
        else roomBuildButton.GetComponent<Button>().interactable = false;
    }

    public void SelectLv(int lv)
    {
        // Clears the old radio before storing the new value and then marks the new one; this order
        // matters because both lookups use Main.myInfo.cpuLv.
        windowCPU.transform.Find("RadioLv" + Main.myInfo.cpuLv).GetComponent<Image>().sprite = radioSprite[0];
        Main.myInfo.cpuLv = lv;
        windowCPU.transform.Find("RadioLv" + Main.myInfo.cpuLv).GetComponent<Image>().sprite = radioSprite[1];
    }
    public void SelectSpe(int spe)
    {
        windowCPU.transform.Find("RadioSpe" + Main.myInfo.special).GetComponent<Image>().sprite = radioSprite[0];
        Main.myInfo.special = spe;
        windowCPU.transform.Find("RadioSpe" + Main.myInfo.special).GetComponent<Image>().sprite = radioSprite[1];
    }
}
