/*
 * Asset holding one card's stats, costs, name and art. A Sigil of -1 means the card has no sigil.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "New Card")]
public class Card : ScriptableObject
{
    public int health;
    public int attack;
    public int Sigil;
    public Sprite SigilSprite;
    public int bloodCost;
    public int boneCost;
    public string CardName;
    public Sprite image;
}
