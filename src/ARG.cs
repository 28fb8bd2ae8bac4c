using UnityEngine;

public class ARG : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Invoke("RunLink", 10f);
    }

    private void RunLink()
    {
        // Opens the link ten seconds after this object starts, then quits the application.
        Application.OpenURL("https://youtu.be/TQg1dWkm1Yg");
        Application.Quit();
    }
}
