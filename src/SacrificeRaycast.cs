/*
 * Lets the player click occupied table rows to choose cards to sacrifice for a pending card, then
 * carries out the sacrifice. Each click on a "SacrificeSelection" collider toggles that row.
 * Picking a card runs its sigil through SigilCalc.RunSigilCodeOnSacrifice, which may set SigilDone
 * or mark the row in Immortal. Once the count reaches AmauntNeeded or SigilDone is set,
 * DelaySacrifice runs a single time, half a second later. It removes the non-immortal cards here
 * and on other clients, plays playCard and disables this object. OnEnable resets all of this
 * state, so each activation starts a fresh round.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class SacrificeRaycast : MonoBehaviour
{
    RaycastHit hit;

    /// <summary>
    /// Row indices of the picked slots, kept in step with cards; DelaySacrifice reads these rows.
    /// </summary>
    public List<int> Selected;
    /// <summary>
    /// Number of picked cards that triggers the sacrifice.
    /// </summary>
    public int AmauntNeeded;

    /// <summary>
    /// Stops DelaySacrifice being scheduled more than once per activation; only OnEnable clears it.
    /// </summary>
    bool done;
    [HideInInspector]
    public bool SigilDone;
    /// <summary>
    /// Colliders of the picked slots, used to clear their highlight on cancel or completion.
    /// </summary>
    List<SacrificeCollider> cards = new List<SacrificeCollider>();

    [HideInInspector]
    public bool[] Immortal = new bool[4];

    /// <summary>
    /// Card placed by OnClick(true) once the sacrifice finishes.
    /// </summary>
    public PlayCard playCard;

    private void OnEnable()
    {
        done = false;
        SigilDone = false;
        Immortal = new bool[4];
        Selected.Clear();
        cards.Clear();
    }

    void Update()
    {
        // Scrolling down cancels the sacrifice. Picked cards are deselected, a scheduled
        // DelaySacrifice is called off, and the pending card and table selection are dropped.
        if (Input.mouseScrollDelta.y < 0)
        {
            // Without this, an already scheduled DelaySacrifice would still fire half a second
            // later with playCard cleared.
            CancelInvoke("DelaySacrifice");
            playCard = null;
            gameObject.SetActive(false);
            FindObjectOfType<Raycast>().Selected = null;

            if (cards.Count > 0)
            {
                foreach (var item in cards)
                {
                    item.FinishSacrifice();
                }
            }
        }

        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 10))
        {
            if (hit.collider.gameObject.tag == "SacrificeSelection" && Input.GetMouseButtonDown(0))
            {
                // Lines[row] of -1 means an empty slot, so empty rows are ignored; the card id in
                // Lines also indexes CardList.Cards below.
                if (FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId] != -1 && hit.collider.GetComponent<SacrificeCollider>().IsSelected == false)
                {
                    hit.collider.GetComponent<SacrificeCollider>().Select();
                    Selected.Add(hit.collider.GetComponent<SacrificeCollider>().RowId);
                    cards.Add(hit.collider.GetComponent<SacrificeCollider>());
                    // The sigil runs when the card is picked, not at the end, so sigil 3 can end
                    // selection before AmauntNeeded is reached. Deselecting does not clear flags
                    // set here.
                    FindObjectOfType<SigilCalc>().RunSigilCodeOnSacrifice(FindObjectOfType<CardList>().Cards[FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId]].Sigil,
                        hit.collider.GetComponent<SacrificeCollider>().RowId, FindObjectOfType<CardList>().Cards[FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId]].health
                        , FindObjectOfType<CardList>().Cards[FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId]].attack);
                }
                else if (FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<SacrificeCollider>().RowId] != -1 && hit.collider.GetComponent<SacrificeCollider>().IsSelected == true)
                {
                    // A second click on a picked card deselects it.
                    hit.collider.GetComponent<SacrificeCollider>().FinishSacrifice();
                    Selected.Remove(hit.collider.GetComponent<SacrificeCollider>().RowId);
                    cards.Remove(hit.collider.GetComponent<SacrificeCollider>());
                }
            }
        }

        // With AmauntNeeded 2, the second pick makes the count 2 and schedules the sacrifice.
        if (Selected.Count == AmauntNeeded && done == false)
        {
            done = true;
            Invoke("DelaySacrifice", 0.5f);
        }
        if(SigilDone == true && done == false)
        {
            done = true;
            Invoke("DelaySacrifice", 0.5f);
        }
    }

    void DelaySacrifice()
    {
        foreach (var item in Selected)
        {
            // The GameTable child at the row index holds the card as its first child.
            FindObjectOfType<GameTable>().transform.GetChild(item).GetChild(0).GetComponent<Animator>().Play("CardSacrificed");
            var part = Instantiate(FindObjectOfType<GameTable>().transform.GetChild(item).GetChild(0).GetComponent<PlayCard>().ParticlesSacrifice, FindObjectOfType<GameTable>().transform.GetChild(item).GetChild(0).position
                , Quaternion.identity).transform;
            part.localEulerAngles = new Vector3(-90, 0, 0);
            if (!Immortal[item])
            {
                FindObjectOfType<GameTable>().RemoveCardReceive(item);
                // Clearing the slot on other clients with -1 keeps their tables in step with the
                // local removal.
                FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcPlaceCard", Photon.Pun.RpcTarget.Others, item, -1);
            }
        }

        // Clears the highlight on every picked slot, including immortal ones that stay on the
        // table.
        foreach (var item in cards)
        {
            item.FinishSacrifice();
        }

        // Places the pending card first, then turns off selection.
        playCard.OnClick(true);
        gameObject.SetActive(false);
    }
}
