/*
 * Shows two tooltips that follow the cursor. The deck note lists Main's sorted deck counts, and
 * the special note shows a card's ability name, card name and effect text. Start fills the three
 * text tables, FixedUpdate moves whichever note is active to the mouse, and the On/Off methods are
 * called from UI events. Main must sit on the same GameObject, because Start fetches it with
 * GetComponent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Note : MonoBehaviour
{
    public GameObject deckNote;
    public GameObject[] deckText;
    public GameObject specialNote;
    public GameObject specialText;
    private RectTransform canvasRect;
    private Main main;
    private Vector2 mousePos;

    /// <summary>
    /// Each table has seven slots and Start writes one per card kind, so every Cards value used as
    /// an index here must be below 7.
    /// </summary>
    public string[] cardName = new string[7];
    public string[] abilityName = new string[7];
    string[] cardOracle = new string[7];

    public void Start()
    {
        main = GetComponent<Main>();

        canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();

        cardName[(int)Cards.Isebuy] = "いせぶい";
        cardName[(int)Cards.Konomi] = "泉谷このみ";
        cardName[(int)Cards.Kohaku] = "羽奏こはく";
        cardName[(int)Cards.Temari] = "綵てまり";
        cardName[(int)Cards.Amaru] = "星降あめる";
        cardName[(int)Cards.Hana] = "心寧はな";
        cardName[(int)Cards.Mayo] = "恋惡まよ";

        abilityName[(int)Cards.Isebuy] = "[異世界からの召喚]";
        abilityName[(int)Cards.Konomi] = "[猫耳少女の愛嬌]";
        abilityName[(int)Cards.Kohaku] = "[水龍の威厳]";
        abilityName[(int)Cards.Temari] = "[超能力少女の機知]";
        abilityName[(int)Cards.Amaru] = "[魔法少女の謀略]";
        abilityName[(int)Cards.Hana] = "[綿毛妖精の魅惑]";
        abilityName[(int)Cards.Mayo] = "[小悪魔の悪戯]";

        cardOracle[(int)Cards.Isebuy] = "このカードを手札に戻す。手札からカードを1枚出す。";
        cardOracle[(int)Cards.Konomi] = "X%の確率で[泉谷このみ]を出したことにする。Xはターン数の10倍である。";
        cardOracle[(int)Cards.Kohaku] = "このターン[水龍の威厳]を発動していないプレイヤーは、このターン勝利できない。";
        cardOracle[(int)Cards.Temari] = "[綵てまり]以外のカードを1枚選ぶ。3ターン後、そのカードを出したことにする。";
        cardOracle[(int)Cards.Amaru] = "手札を渡す向きを反転する。";
        cardOracle[(int)Cards.Hana] = "このターン、出すカードを好きなカードに変える。Turn 3以降は発動できない。";
        cardOracle[(int)Cards.Mayo] = "次のターン、全ての対戦相手はランダムにカードを出す。";
    }

    public void FixedUpdate()
    {
        // Maps the mouse position from screen pixels to canvas units centred on the canvas: the
        // screen fraction times the canvas size, minus half the size. On a 1280-wide canvas, a
        // cursor at mid-screen gives x = 0.
        mousePos.x = (Input.mousePosition.x / Screen.width) * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x / 2;
        mousePos.y = (Input.mousePosition.y / Screen.height) * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y / 2;
        // Keeps the notes at least 140 units above the canvas bottom; on a 720-high canvas that
        // floor is 140 - 360 = -220.
        if (mousePos.y < 140 - canvasRect.sizeDelta.y / 2) mousePos.y = 140 - canvasRect.sizeDelta.y / 2;
        if (deckNote.activeSelf) deckNote.transform.localPosition = mousePos;
        if (specialNote.activeSelf) specialNote.transform.localPosition = mousePos;
    }

    public void OnDeckNote()
    {
        deckNote.SetActive(true);
        UpdateDeckNote();
    }
    public void OffDeckNote()
    {
        deckNote.SetActive(false);
    }

    public void UpdateDeckNote()
    {
        // Writes one value per text object, so main.deckSort needs at least as many entries as
        // deckText.
        for (int i = 0; i < deckText.Length; i++) deckText[i].GetComponent<Text>().text = main.deckSort[i].ToString();
    }

    public void OnSpecialNoteRight(int frame)
    {
        // The note appears only when three things hold: the player has a first card, specials are
        // not off, and, when specialCond is 2, the frame belongs to the local player.
        if (Main.player[frame].first == (int)Cards.None) return;
        if (main.specialCond == (int)Special.NoPicked) return;
        if (main.specialCond == 2 && main.playerId != frame) return;
        specialNote.SetActive(true);
        specialText.GetComponent<Text>().text = abilityName[Main.player[frame].first] + "(" + cardName[Main.player[frame].first] + ")\n" + cardOracle[Main.player[frame].first];
        // A top-left pivot hangs the note down and to the right of the cursor; OnSpecialNoteLeft
        // uses a top-right pivot so the note opens to the left.
        specialNote.GetComponent<RectTransform>().pivot = new Vector2(0, 1);
    }

    public void OnSpecialNoteLeft(int cardType)
    {
        if (main.specialCond == (int)Special.NoPicked) return;
        specialNote.SetActive(true);
        specialText.GetComponent<Text>().text = abilityName[cardType] + "(" + cardName[cardType] + ")\n" + cardOracle[cardType];
        specialNote.GetComponent<RectTransform>().pivot = new Vector2(1, 1);
    }

    public void OffSpecialNote()
    {
        specialNote.SetActive(false);
    }
}
