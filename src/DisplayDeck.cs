/*
 * Rebuilds a text list of the deck's contents every frame. Start gives amaunt one zeroed slot per
 * CardList card. Each Update removes the old lines, counts how often each id appears in
 * Deck.DeckCardIds, and clones Instance once for each id that appears at least once. Each clone
 * shows the card name and its count, and sits 25 units lower than the one before.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisplayDeck : MonoBehaviour
{
    public GameObject Instance;
    public List<int> amaunt;

    // Start is called before the first frame update
    void Start()
    {
        foreach (Card card in FindObjectOfType<CardList>().Cards)
        {
            amaunt.Add(0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The loop starts at 1, so child 0 stays and is never destroyed.
        for (int i = 1; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < amaunt.Count; i++)
        {
            amaunt[i] = 0;
        }

        foreach (int card in FindObjectOfType<Deck>().DeckCardIds)
        {
            // Card ids index amaunt directly, so every id in the deck must be below
            // CardList.Cards.Count.
            amaunt[card]++;
        }

        int offset = 0;
        for (int i = 0; i < amaunt.Count; i++)
        {
            if (amaunt[i] > 0)
            {
                offset++;
                Transform temp = Instantiate(Instance, Instance.transform.position, Quaternion.identity).transform;
                temp.parent = transform;
                // offset counts only the listed ids. The third id with a nonzero count ends up 75
                // units below the template's local y.
                temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y - (offset * 25), temp.transform.localPosition.z);
                temp.localEulerAngles = Vector3.zero;
                temp.localScale = Vector3.one;
                temp.gameObject.SetActive(true);

                temp.GetComponent<Text>().text = FindObjectOfType<CardList>().Cards[i].CardName + " " + amaunt[i] + "x";
            }
        }
    }
}
