/*
 * Applies each sigil's effect at four moments: end of a move, sacrifice, death and card placement.
 * Each method switches on sigilId, and ids without a case do nothing. End-of-move effects write
 * into GameTable's per-row CardDamge, EnemyLines and EnemyLinesHealth arrays and into TotalDamage.
 * Sacrifice effects set flags on SacrificeRaycast that its DelaySacrifice reads later. Death and
 * placement effects put a copy of a card in PlayerHand or add Bones.
 */
using UnityEngine;
using Photon.Pun;

public class SigilCalc : MonoBehaviour
{
    public string[] SigilNames;

    /// <summary>
    /// Used to look up the sigil of the opposing card.
    /// </summary>
    public CardList list;

    public void RunSigilCodeOnEndMove(int sigilId, int tableRow, int cardHealth, int cardAttack)
    {
        // tableRow is the acting card's row, 0..3, and EnemyLines[row] of -1 means no opposing
        // card.
        switch (sigilId)
        {
            case 0:
                // An opposing card is destroyed outright, but only when this card has both attack
                // and health: its row damage is set to 10, its health to 0 and its slot is
                // cleared.
                if (cardAttack > 0 && cardHealth > 0 && FindObjectOfType<GameTable>().EnemyLines[tableRow] != -1)
                {
                    FindObjectOfType<GameTable>().CardDamge[tableRow] = 10;
                    FindObjectOfType<GameTable>().EnemyLinesHealth[tableRow] = 0;
                    FindObjectOfType<GameTable>().EnemyLines[tableRow] = -1;
                }
                break;
            case 2:
                // The attack skips an opposing card whose sigil is not 1: that row takes no
                // damage, and the attack goes to TotalDamage instead.
                if (FindObjectOfType<GameTable>().EnemyLines[tableRow] != -1)
                {
                    if (list.Cards[FindObjectOfType<GameTable>().EnemyLines[tableRow]].Sigil != 1)
                    {
                        FindObjectOfType<GameTable>().CardDamge[tableRow] = 0;
                        FindObjectOfType<GameTable>().TotalDamage += cardAttack;
                    }
                }
                break;
            case 7:
                // Strikes both neighbouring rows, and an edge row skips the neighbour it lacks.
                // For example, row 0 with attack 2 checks only row 1: an empty row adds 2 to
                // TotalDamage, and an occupied one sets CardDamge[1] to 2.
                if (tableRow > 0)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow - 1] == -1)
                    {
                        FindObjectOfType<GameTable>().TotalDamage += cardAttack;
                    }
                    else
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow - 1] != -1)
                    {
                        FindObjectOfType<GameTable>().CardDamge[tableRow - 1] = cardAttack;
                    }
                }
                if (tableRow < 3)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow + 1] == -1)
                    {
                        FindObjectOfType<GameTable>().TotalDamage += cardAttack;
                    }
                    else
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow + 1] != -1)
                    {
                        FindObjectOfType<GameTable>().CardDamge[tableRow + 1] = cardAttack;
                    }
                }
                break;
            case 8:
                // Works like case 7, but also cancels the hit on the card's own row. Row 1 with
                // attack 1 facing three empty rows gives -1 + 1 + 1, a net +1 to TotalDamage.
                if (FindObjectOfType<GameTable>().EnemyLines[tableRow] == -1)
                {
                    FindObjectOfType<GameTable>().TotalDamage -= cardAttack;
                }
                else
                if (FindObjectOfType<GameTable>().EnemyLines[tableRow] != -1)
                {
                    FindObjectOfType<GameTable>().CardDamge[tableRow] = 0;
                }

                if (tableRow > 0)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow - 1] == -1)
                    {
                        FindObjectOfType<GameTable>().TotalDamage += cardAttack;
                    }
                    else
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow - 1] != -1)
                    {
                        FindObjectOfType<GameTable>().CardDamge[tableRow - 1] = cardAttack;
                    }
                }
                if (tableRow < 3)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow + 1] == -1)
                    {
                        FindObjectOfType<GameTable>().TotalDamage += cardAttack;
                    }
                    else
                    if (FindObjectOfType<GameTable>().EnemyLines[tableRow + 1] != -1)
                    {
                        FindObjectOfType<GameTable>().CardDamge[tableRow + 1] = cardAttack;
                    }
                }
                break;
        }
    }

    //Bez RPC
    public void RunSigilCodeOnSacrifice(int sigilId, int tableRow, int cardHealth, int cardAttack)
    {
        // Called from SacrificeRaycast.Update as each card is picked. Sigil 3 ends selection
        // early, and sigil 4 keeps the card on the table; for sigil 4, tableRow must be 0..3 to
        // fit Immortal.
        switch (sigilId)
        {
            case 3:
                FindObjectOfType<SacrificeRaycast>().SigilDone = true;
                break;
            case 4:
                FindObjectOfType<SacrificeRaycast>().Immortal[tableRow] = true;
                break;
        }
    }

    public void RunSigilCodeOnDeath(int sigilId, int tableRow, int cardHealth, int cardAttack)
    {
        // Lines[tableRow] must still hold the dying card's id when this is called, because sigil 5
        // copies that id into a new card in hand.
        switch (sigilId)
        {
            case 5:
                Transform t = Instantiate(FindObjectOfType<GameTable>().CardPrefab).transform;
                t.parent = FindObjectOfType<GameTable>().PlayerHand.transform;
                t.GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = FindObjectOfType<GameTable>().Lines[tableRow];
                t.GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();
                // Hand cards use a slightly narrower X scale.
                t.localScale = new Vector3(0.9f, 1, 1);
                break;
            case 6:
                // Sigil 6 adds 3 Bones on death.
                FindObjectOfType<GameTable>().Bones += 3;
                break;
        }
    }

    public void RunSigilCodeOnCardPLace(int sigilId, int tableRow, int cardHealth, int cardAttack)
    {
        switch (sigilId)
        {
            // Sigil 9 puts a copy of the card just placed at tableRow into the hand, built the
            // same way as sigil 5.
            case 9:
                Transform t = Instantiate(FindObjectOfType<GameTable>().CardPrefab).transform;
                t.parent = FindObjectOfType<GameTable>().PlayerHand.transform;
                t.GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = FindObjectOfType<GameTable>().Lines[tableRow];
                t.GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();
                t.localScale = new Vector3(0.9f, 1, 1);
                break;
        }
    }
}
