using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object alive across scene loads, so code looking it up later still finds it.
        DontDestroyOnLoad(gameObject);
    }
}
