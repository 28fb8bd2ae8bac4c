/*
 * Handles a single card from click to placement. Raycast calls OnClick. In the deck builder, that
 * adds the card's id to Deck. In a game, on the player's turn, the card's costs decide the next
 * step: free cards, or calls with Bypass, go to the PlayCardRaycast row picker. Blood-cost cards
 * go to the SacrificeRaycast on the main camera's child 0. Bone-cost cards pay their bones up
 * front, then go to the row picker. Interract moves the card over the chosen row and tells the
 * other client. Done then writes the card to GameTable 0.7 s later and removes the card object.
 */
using Photon.Pun;
using UnityEngine;

public class PlayCard : MonoBehaviour
{
    public bool OnBoard, interracted;
    public float[] RowPos;
    public int TestId;

    public bool Interractable, IsDeckSelect;
    public GameObject ParticlesFall, ParticlesSacrifice;
    public AudioSource CardSounds;
    int rowid;

    CardList list;
    GameTable table;

    void Start()
    {
        // CardSounds keeps its Inspector value when the named object has no AudioSource.
        if (GameObject.Find("Card Sound Player").GetComponent<AudioSource>() != null)
            CardSounds = GameObject.Find("Card Sound Player").GetComponent<AudioSource>();

        list = FindObjectOfType<CardList>();
        table = FindObjectOfType<GameTable>();
    }

    /// <summary>
    /// id is the row, used both as a GameTable child index and as a Lines index.
    /// </summary>
    public void Interract(int id)
    {
        rowid = id;

        interracted = true;
        // Detaches the card's holder from its parent, so it can be placed in world space over the
        // row.
        transform.parent.parent = null;
        Vector3 OffsetPos = FindObjectOfType<GameTable>().transform.GetChild(rowid).position;
        // Places the holder 2 units above the row's table child.
        transform.parent.position = new Vector3(OffsetPos.x, OffsetPos.y + 2, OffsetPos.z);
        transform.localEulerAngles = new Vector3(-125, 180, -90);
        transform.parent.localScale = new Vector3(0.99f, 1.1f, 1.1f);

        // Sends the row and card id to the other clients. There, RpcPlaceCard writes the card into
        // EnemyLines.
        FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcPlaceCard", RpcTarget.Others, id, transform.GetChild(0).GetComponent<CardDisplay>().myId);

        GetComponent<Animator>().Play("Scene");
        CardSounds.Play();
        // The delay lets the placement animation play before the table is updated.
        Invoke("Done", 0.7f);
    }

    public void OnClick(bool Bypass)
    {
        if (!IsDeckSelect)
        {
            if (FindObjectOfType<Move>().IsMyTurn)
            {
                // Blood cost is checked before bone cost, so a card with both costs only takes the
                // sacrifice path.
                if ((list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].bloodCost == 0 && list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost == 0) || Bypass)
                {
                    Camera.main.transform.GetChild(3).gameObject.SetActive(true);
                    FindObjectOfType<PlayCardRaycast>().playCard = this;
                }
                else
                {
                    if (list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].bloodCost > 0)
                    {
                        Camera.main.transform.GetChild(0).gameObject.SetActive(true);
                        Camera.main.transform.GetChild(0).GetComponent<SacrificeRaycast>().playCard = this;
                        Camera.main.transform.GetChild(0).GetComponent<SacrificeRaycast>().AmauntNeeded = list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].bloodCost;
                    }
                    else if (list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost > 0)
                    {
                        // Bones are taken when the row picker opens. Cancelling with the scroll
                        // wheel in PlayCardRaycast refunds them.
                        if (table.Bones >= list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost)
                        {
                            Camera.main.transform.GetChild(3).gameObject.SetActive(true);
                            FindObjectOfType<PlayCardRaycast>().playCard = this;
                            table.Bones -= list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].boneCost;
                        }
                        else
                            FindObjectOfType<Raycast>().Selected = null;
                    }
                }
            }
        }
        else
        {
            // Ids are added with no count limit, so one card can appear many times.
            FindObjectOfType<Deck>().DeckCardIds.Add(transform.GetChild(0).GetComponent<CardDisplay>().myId);
            FindObjectOfType<Raycast>().Selected = null;
        }
    }

    void Done()
    {
        Instantiate(ParticlesFall, new Vector3(transform.position.x, transform.position.y - 0.05f, transform.position.z), Quaternion.identity).transform.localEulerAngles = new Vector3(-90, 0, 0);

        // The local table is written here, while the opponent already got the card through the RPC
        // in Interract.
        table.Lines[rowid] = transform.GetChild(0).GetComponent<CardDisplay>().myId;
        table.CardUpdate(rowid, transform.GetChild(0).GetComponent<CardDisplay>().myId);
        FindObjectOfType<SigilCalc>().RunSigilCodeOnCardPLace(list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].Sigil, rowid, 
            list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].health,
            list.Cards[transform.GetChild(0).GetComponent<CardDisplay>().myId].attack);

        // Destroying the holder also destroys this component.
        Destroy(transform.parent.gameObject);
    }
}
