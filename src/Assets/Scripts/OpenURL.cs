/*
 * Opens a link in a new window or tab. PC builds call the page-side OpenNewWindow function, and
 * other builds use Application.OpenURL. OpenTwitter first builds a prefilled share message.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class OpenURL : MonoBehaviour
{
    [DllImport("__Internal")]
    private static extern void OpenNewWindow(string url);

    public void OpenTwitter()
    {
        string url = "https://twitter.com/intent/tweet?&text=%23いせプレ　で推しをプレゼンしてきました！　https://games.example/isepre　";
        url += "pic.twitter.com/OuwKNg1iax";
        if (Main.isPC) OpenNewWindow(url);
        else Application.OpenURL(url);
    }
    public void OpenAddress(string url)
    {
        if (Main.isPC) OpenNewWindow(url);
        else Application.OpenURL(url);
    }
}
