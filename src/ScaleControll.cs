/*
 * Each frame, tilts this object to the ScoreRotation entry for the table score plus 5, clamped to
 * 0..10, so a score of -7 uses entry 0 and a score of 2 uses entry 7.
 */
using UnityEngine;

public class ScaleControll : MonoBehaviour
{
    public GameTable table;
    public Vector3[] ScoreRotation;

    void Update()
    {
        if (table.Score >= -5 && table.Score <= 5) transform.localEulerAngles = ScoreRotation[table.Score + 5];
        else transform.localEulerAngles = ScoreRotation[table.Score < -5 ? 0 : 10];
    }
}
