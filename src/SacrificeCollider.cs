/*
 * Marks a row for sacrifice. IsSelected and child 0 are switched on by Select and off by
 * FinishSacrifice. RowId is the Lines index PlayCardRaycast reads.
 */
using UnityEngine;

public class SacrificeCollider : MonoBehaviour
{
    public bool IsSelected;
    public int RowId;

    public void Select()
    {
        IsSelected = true;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void FinishSacrifice()
    {
        IsSelected = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
