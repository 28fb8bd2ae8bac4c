/*
 * Scene-wide card definitions; card ids used elsewhere index into Cards.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardList : MonoBehaviour
{
    public List<Card> Cards;
}
