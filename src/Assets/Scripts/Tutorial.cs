/*
 * Pages through tutorial pictures, keeping only the picture at page active. Jump, Next and Prev
 * swap it, with Next and Prev stopping at the ends. CursorOn and CursorOff set a button image's
 * alpha to 0.4 on hover and back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public GameObject pictures;
    public GameObject[] picture;
    public GameObject buttons;
    public GameObject[] button;
    private int page;

    public void OpenTutorial()
    {
        pictures.SetActive(true);
        buttons.SetActive(true);
        Jump(0);
    }
    public void CloseTutorial()
    {
        pictures.SetActive(false);
        buttons.SetActive(false);
    }

    public void Jump(int pos)
    {
        // Hides the current picture before switching, so only one stays visible. page starts at 0,
        // so the first open hides picture 0 and then shows it again.
        picture[page].SetActive(false);
        page = pos;
        picture[page].SetActive(true);
    }
    public void Next()
    {
        if (page == picture.Length - 1) return;
        picture[page].SetActive(false);
        page++;
        picture[page].SetActive(true);
    }
    public void Prev()
    {
        if (page == 0) return;
        picture[page].SetActive(false);
        page--;
        picture[page].SetActive(true);
    }

    public void CursorOn(int pos)
    {
        Image image = button[pos].GetComponent<Image>();
        Color col = image.color;
        col.a = 0.4f;
        image.color = col;
    }
    public void CursorOff(int pos)
    {
        Image image = button[pos].GetComponent<Image>();
        Color col = image.color;
        col.a = 0f;
        image.color = col;
    }
}
