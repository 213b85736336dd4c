/*
 * Button handlers for a dialog. Each one forwards the choice to the Main component on the Main
 * Camera and then destroys the dialog. CloseWindow, CallActivateV and CallPickRandom also call
 * SetProceed(true); the special, Temari and Hana handlers do not.
 */
using UnityEngine;

public class Window : MonoBehaviour
{
    private GameObject parent;
    private GameObject blank;
    private Main main;

    private void Start()
    {
        parent = GameObject.Find("Parent");
        blank = parent.transform.Find("Blank").gameObject;
        main = GameObject.Find("Main Camera").GetComponent<Main>();
    }

    public void HideWindow()
    {
        // Hides the window instead of destroying it, and activates the Blank object under Parent.
        blank.SetActive(true);
        gameObject.SetActive(false);
    }

    public void CloseWindow()
    {
        main.SetProceed(true);
        Destroy(gameObject);
    }

    public void ConfirmSpecial()
    {
        main.ActivateSpecial();
        Destroy(gameObject);
    }

    public void CallActivateV(int cardPos)
    {
        main.ActivateV(cardPos);
        main.SetProceed(true);
        Destroy(gameObject);
    }

    public void CallActivateTemari(int cardPos)
    {
        main.ActivateTemari(cardPos);
        Destroy(gameObject);
    }

    public void CallActivateHana(int cardPos)
    {
        main.ActivateHana(cardPos);
        Destroy(gameObject);
    }

    public void CallPickRandom()
    {
        main.PickRandom();
        main.SetProceed(true);
        Destroy(gameObject);
    }
}
