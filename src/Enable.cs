using UnityEngine;

/// <summary>
/// Forces the referenced object active on every frame, undoing any deactivation.
/// </summary>
public class Enable : MonoBehaviour
{
    public GameObject shit;

    // Update is called once per frame
    void Update()
    {
        shit.SetActive(true);    
    }
}
