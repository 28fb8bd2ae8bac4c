/*
 * Public handler that loads build scene 0 when it is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsLeave : MonoBehaviour
{
    public void LoadMenu()
    {
        SceneManager.LoadScene(0);
    }
}
