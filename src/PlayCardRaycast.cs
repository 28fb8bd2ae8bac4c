/*
 * Active while the player picks a row for playCard. Scrolling down cancels, for cards with no
 * blood cost only: it refunds any bone cost, clears both selections and switches this object off.
 * Clicking a SacrificeSelection collider whose row is empty (-1 in Lines) calls Interract for that
 * row and shuts the picker the same way.
 */
using Photon.Pun;
using UnityEngine;

public class PlayCardRaycast : MonoBehaviour
{
    RaycastHit hit;
    public PlayCard playCard;

    // Update is called once per frame
    void Update()
    {
        // Blood-cost cards can't be cancelled here, because their sacrifices are already done.
        if (Input.mouseScrollDelta.y < 0 && FindObjectOfType<CardList>().Cards[playCard.transform.GetChild(0).GetComponent<CardDisplay>().myId].bloodCost == 0)
        {
            if (FindObjectOfType<CardList>().Cards[playCard.transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost > 0)
            {
                FindObjectOfType<GameTable>().Bones += FindObjectOfType<CardList>().Cards[playCard.transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost;
            }

            playCard = null;
            FindObjectOfType<Raycast>().Selected = null;
            gameObject.SetActive(false);
        }

        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 10))
        {
            if (hit.collider.gameObject.tag == "SacrificeSelection")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Occupied rows ignore the click, and the picker stays open.
                    if (FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId] == -1)
                    {
                        playCard.Interract(hit.collider.GetComponent<SacrificeCollider>().RowId);
                        playCard = null;
                        FindObjectOfType<Raycast>().Selected = null;
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
