/*
 * Loads the scene named in sceneName when the button is clicked.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Scene : MonoBehaviour
{
    public string sceneName;

    public void OnClick()
    {
        SceneManager.LoadScene(sceneName);
    }
}
