using UnityEngine;

/// <summary>
/// Marks a clickable board slot; RowId picks the lane, 0 to 3, that an ability targets.
/// </summary>
public class AbilityCollider : MonoBehaviour
{
    public int RowId;
}
