/*
 * Receives the opponent's actions over Photon RPCs and applies them to GameTable, Move and the
 * ability masks. Update keeps Move.IsOtherPlayerConnected in step with the room's player count.
 * RpcReceiveMoveData starts the local turn. The two place-card RPCs validate their indices first,
 * then write to the local or enemy lines and refresh the table.
 */
using Photon.Pun;
using UnityEngine;

public class NetworkDataSync : MonoBehaviourPunCallbacks
{
    public int MyPlayer; // 1 for host 2 for client
    public int CurrentMovePlayerId; // to decide when it is your turn
    public GameObject SelectCard;

    public GameObject MaskHolder;

    private void Update()
    {
        // Outside a room, the connected flag keeps its last value.
        if (PhotonNetwork.InRoom)
        {
            if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                FindObjectOfType<Move>().IsOtherPlayerConnected = false;
            }
            else
            {
                FindObjectOfType<Move>().IsOtherPlayerConnected = true;
            }
        }
    }

    #region Server Functions
    [PunRPC]
    public void RpcReceiveMoveData(int damage, int[] LinesDamage)
    {
        FindObjectOfType<Move>().IsMyTurn = true;
        FindObjectOfType<Move>().CanDrawCard = true;
        FindObjectOfType<GameTable>().Score -= damage;

        // Change lines HP
        for (int i = 0; i < FindObjectOfType<GameTable>().Lines.Length; i++)
        {
            int lineDamage = (LinesDamage != null && i < LinesDamage.Length) ? LinesDamage[i] : 0;
            FindObjectOfType<GameTable>().LinesHealth[i] -= lineDamage;

            // Only an active slot shows a card, so only its CardDisplay gets the new health to
            // display.
            if (FindObjectOfType<GameTable>().transform.GetChild(i).gameObject.activeSelf)
            {
                FindObjectOfType<GameTable>().transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().healthOverwrite = FindObjectOfType<GameTable>().LinesHealth[i];
                FindObjectOfType<GameTable>().transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().Overwrite = true;
            }

            // -1 marks an empty line, so an empty line at 0 health is not removed.
            if (FindObjectOfType<GameTable>().LinesHealth[i] <= 0 && FindObjectOfType<GameTable>().Lines[i] != -1)
                FindObjectOfType<GameTable>().RemoveCardReceive(i);
        }

        // Both branches show SelectCard. With an empty deck, its child 0 is also hidden.
        if (FindObjectOfType<Deck>().DeckCardIds.Count > 0)
            SelectCard.SetActive(true);
        else
        {
            SelectCard.SetActive(true);
            SelectCard.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    [PunRPC]
    public void RpcPlaceCard(int line, int id)
    {
        // An out-of-range line or id is dropped without any change.
        if (line < 0 || line >= FindObjectOfType<GameTable>().EnemyLines.Length || !IsValidCardId(id))
            return;

        FindObjectOfType<GameTable>().EnemyLines[line] = id;
        FindObjectOfType<GameTable>().CardUpdate(line + 4, id);
    }

    [PunRPC]
    public void RpcPlaceEnemyCard(int line, int id)
    {
        if (line < 0 || line >= FindObjectOfType<GameTable>().Lines.Length || !IsValidCardId(id))
            return;

        FindObjectOfType<GameTable>().Lines[line] = id;
        FindObjectOfType<GameTable>().CardUpdate(line, id);

        // After a card is placed on a local line, every ability mask is hidden.
        DisableMasks();
    }

    [PunRPC]
    public void EnableAbilityMask(int id)
    {
        // A negative id hides all masks. An id at or past the child count does nothing.
        if(id >= 0)
        {
            if (id < MaskHolder.transform.childCount)
                MaskHolder.transform.GetChild(id).gameObject.SetActive(true);
        }
        else
            DisableMasks();
    }

    private bool IsValidCardId(int id)
    {
        // -1 is accepted because it is the empty-line marker.
        return id >= -1 && id < FindObjectOfType<CardList>().Cards.Count;
    }

    void DisableMasks()
    {
        for (int i = 0; i < MaskHolder.transform.childCount; i++)
        {
            MaskHolder.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    #endregion
}
