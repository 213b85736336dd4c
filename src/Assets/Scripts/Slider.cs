/*
 * Runs a volume slider. While the knob is held, FixedUpdate moves it along x with the mouse, maps
 * its position to a volume from 0 to 1, picks a speaker icon and sets the audio source. OnClick
 * and OnRelease start and stop the drag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slider : MonoBehaviour
{
    private RectTransform canvasRect;
    public GameObject audioObj;
    public GameObject volume;
    private Image volImage;
    private AudioSource audioSource;
    private Vector2 mousePos;
    private bool drag;
    /// <summary>
    /// Static, so the chosen volume survives scene loads, and Start restores the knob position from
    /// it.
    /// </summary>
    private static float vol = 0.333f;

    public Sprite[] volSprite;

    void Start()
    {
        canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        volImage = volume.GetComponent<Image>();
        audioSource = audioObj.GetComponent<AudioSource>();
        Vector3 pos = gameObject.transform.localPosition;
        // The knob runs from x = -20 to 100, so x = 120 * vol - 20; the default of 0.333 puts it
        // near x = 20.
        pos.x = 120 * vol - 20;
        gameObject.transform.localPosition = pos;
        if (vol == 0) volImage.sprite = volSprite[0];   //ミュート
        else if (vol <= 0.333f) volImage.sprite = volSprite[1]; //小
        else if (vol <= 0.667f) volImage.sprite = volSprite[2]; //中
        else volImage.sprite = volSprite[3];    //大
        // The output volume is the square of the slider value, so the midpoint gives 0.25.
        audioSource.volume = vol * vol;
        drag = false;
    }

    public void FixedUpdate()
    {
        if (drag)
        {
            mousePos.x = (Input.mousePosition.x / Screen.width) * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x / 2;
            // Measures the pointer relative to the volume icon's x, the same reference the clamp
            // range below uses.
            mousePos.x -= volume.transform.localPosition.x;
            Vector3 pos = gameObject.transform.localPosition;
            pos.x = Mathf.Clamp(mousePos.x, -20, 100);
            gameObject.transform.localPosition = pos;
            // The inverse of Start's mapping; only the far left end gives exactly 0 and the mute
            // icon.
            vol = (pos.x + 20) / 120;
            if (vol == 0) volImage.sprite = volSprite[0];   //ミュート
            else if (vol <= 0.333f) volImage.sprite = volSprite[1]; //小
            else if (vol <= 0.667f) volImage.sprite = volSprite[2]; //中
            else volImage.sprite = volSprite[3];    //大
            audioSource.volume = vol * vol;
        }
    }

    public void OnClick()
    {
        drag = true;
    }

    public void OnRelease()
    {
        drag = false;
    }
}
