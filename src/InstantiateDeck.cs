/*
 * At start, puts one deck-builder card into hand for each CardList entry. Index 0 is skipped. Each
 * card is flagged IsDeckSelect, so clicking it adds its id to the deck instead of playing it.
 */
using Photon.Pun;
using UnityEngine;

public class InstantiateDeck : MonoBehaviour
{
    public GameObject card;
    public Transform hand;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 1; i < FindObjectOfType<CardList>().Cards.Count; i++)
        {
            Transform newCard = Instantiate(card).transform;
            newCard.parent = hand;
            newCard.GetChild(0).GetComponent<PlayCard>().IsDeckSelect = true;
            newCard.GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = i;
            newCard.GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();
        }
    }
}
