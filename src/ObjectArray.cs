/*
 * Each frame, lays out the children in a row 1 unit apart, shifted left by 1.55·count/offset. Four
 * children with offset 4 land at x −1.55, −0.55, 0.45, 1.45. D moves the first child to the end,
 * and A moves the last child to the front.
 */
using UnityEngine;

public class ObjectArray : MonoBehaviour
{
    public float offset = 4;
    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(i - (1.55f * transform.childCount / offset), 0, 0);
        }

        if (Input.GetKeyDown(KeyCode.D) && transform.childCount > 0)
        {
            transform.GetChild(0).SetAsLastSibling();
        }
        if (Input.GetKeyDown(KeyCode.A) && transform.childCount > 0)
        {
            transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
        }
    }
}
