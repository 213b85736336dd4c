/*
 * Moves a card toward a position chosen by its area and shows either its face or a shared back
 * sprite, depending on area and owner. Clicks on the player's own hand cards go to Main.PickAll,
 * and hovering over face-up cards goes to Note. Ten fixed steps after entering the field, the card
 * reports its owner and type to Main.AddNum and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public GameObject deck;
    private int id;
    private int type;
    private int owner;
    private int area;
    private int flight;
    private bool faceUp;
    private Vector3 target;
    private Main main;
    private Note note;
    private Sprite back;

    public void SetParam(int id, int type, Main main, Note note)
    {
        this.id = id;
        this.type = type;
        this.main = main;
        this.note = note;
        Turn();
    }

    public void SetOwner(int seat)
    {
        owner = seat;
        Turn();
    }

    //0: 山札，1: 手札のpos番目，2: 場のpos番のアイコン
    public void SetArea(int area, int pos = 0)
    {
        if (area == 0) target = Vector3.zero;
        else if (area == 1) target = new Vector3(60 * pos - 90, -60, 0);
        else target = transform.parent.Find("FieldIcon" + pos).localPosition;
        //場へ飛んでいる途中なら向きだけ変える
        if (this.area != 2) flight = 0;
        this.area = area;
        Turn();
    }

    public void SetCardType(int type)
    {
        this.type = type;
    }

    public int GetCardType()
    {
        return type;
    }

    private void FixedUpdate()
    {
        // Each fixed step closes 30% of the remaining gap, so after ten steps about 97% of the
        // distance is covered.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, 0.3f);
        //場に着いたら数える
        if (area == 2 && ++flight == 10)
        {
            main.AddNum(owner, type);
            Destroy(gameObject);
        }
    }

    //自分の手札と場は表，CPUの手札と山札は裏
    private void Turn()
    {
        Image image = GetComponent<Image>();
        if (back == null) back = image.sprite;
        faceUp = area == 2 || (area == 1 && main != null && owner == main.playerId);
        image.sprite = faceUp ? main.cardSprite[type] : back;
    }

    public void OnClick()
    {
        if (area == 1 && owner == main.playerId) main.PickAll(id);
    }

    public void OnEnter()
    {
        if (faceUp) note.OnSpecialNoteLeft(type);
    }

    public void OnExit()
    {
        note.OffSpecialNote();
    }
}
