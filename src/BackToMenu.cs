/*
 * Loads build scene 0 five seconds after this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMenu : MonoBehaviour
{
    void Start()
    {
        Invoke("LoadMenu", 5f);
    }

    void LoadMenu()
    {
        SceneManager.LoadScene(0);
    }
}
