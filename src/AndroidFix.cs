/*
 * Removes this object's CameraCrop component as soon as it awakes.
 */
using UnityEngine;

public class AndroidFix : MonoBehaviour
{
    private void Awake()
    {
        Destroy(GetComponent<CameraCrop>());
    }
}
