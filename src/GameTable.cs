/*
 * Holds the board for both players and applies turn results. Lines and EnemyLines store one card
 * id per row, -1 when empty, with matching health arrays. Children 0 to 3 show the player's rows
 * and children 4 to 7 the enemy's. Update copies the arrays onto the card visuals each frame and
 * changes scene once Score reaches 5 or -5. FinishMove resolves the player's attack and sends it
 * over RPC, and RecieveMove applies the opponent's attack to this board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Photon.Pun;
using Photon.Realtime;

public class GameTable : MonoBehaviour
{
    public int[] Lines = new int[4];
    public int[] LinesHealth = new int[4];

    public int[] EnemyLines = new int[4];
    public int[] EnemyLinesHealth = new int[4];

    /// <summary>
    /// The summed attack of own cards facing an empty enemy row in the last FinishMove. It is added
    /// straight to Score.
    /// </summary>
    [HideInInspector]
    public int TotalDamage = 0;

    /// <summary>
    /// Per-row attack against an occupied enemy row in the last FinishMove, which is subtracted
    /// from that row's enemy health.
    /// </summary>
    [HideInInspector]
    public int[] CardDamge = new int[4];

    public GameObject CardPrefab;
    public GameObject PlayerHand;

    [Space(10)]
    public int Score;
    public Text ScoreDisplay;

    public int Bones;
    public Text BoneDisplay;

    // Start is called before the first frame update
    void Start()
    {
        // Filled rows start at the card's base health. Empty rows keep health 0.
        for (int i = 0; i < Lines.Length; i++)
        {
            if(Lines[i] != -1)
                LinesHealth[i] = FindObjectOfType<CardList>().Cards[Lines[i]].health;

            if (EnemyLines[i] != -1)
                EnemyLinesHealth[i] = FindObjectOfType<CardList>().Cards[EnemyLines[i]].health;
        }
    }

    /// <summary>
    /// Type 1 adds the prefab card unchanged. Type 0 picks a random id from Deck, removes one copy
    /// of it from the deck and refreshes the new card. Both types turn off drawing for the turn.
    /// Every call, including other types, hides CardSelect.
    /// </summary>
    public void TakeCard(int type)
    {
        if (type == 1)
        {
            FindObjectOfType<Move>().CanDrawCard = false;

            Transform Card = Instantiate(CardPrefab).transform;

            Card.parent = PlayerHand.transform;

            Card.localScale = new Vector3(0.9f, 1f, 1f);
        }

        if (type == 0)
        {
            FindObjectOfType<Move>().CanDrawCard = false;

            Transform Card = Instantiate(CardPrefab).transform;

            Card.parent = PlayerHand.transform;

            Card.GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = FindObjectOfType<Deck>().DeckCardIds[Random.Range(0, FindObjectOfType<Deck>().DeckCardIds.Count)];

            FindObjectOfType<Deck>().DeckCardIds.Remove(Card.GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId);

            Card.GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();

            Card.localScale = new Vector3(0.9f, 1f, 1f);
        }

        // GameObject.Find only finds active objects, so CardSelect must still be shown when this
        // runs.
        GameObject.Find("CardSelect").SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame: 5 or more leaves the room and loads scene 3, and -5 or less leaves
        // and loads scene 4.
        if (Score >= 5)
        {
            PhotonNetwork.LeaveRoom(true);
            SceneManager.LoadScene(3);
        }
        else if (Score <= -5)
        {
            PhotonNetwork.LeaveRoom(true);
            SceneManager.LoadScene(4);
        }

        BoneDisplay.text = Bones.ToString();

        // Rows are re-synced from the arrays every frame, so setting an entry to -1 anywhere hides
        // that card on the next frame.
        for (int i = 0; i < Lines.Length; i++)
        {
            if (Lines[i] == -1)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(i).gameObject.SetActive(true);

                transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = Lines[i];
                transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();
            }

            // An own card named "666" loads scene 6.
            if (Lines[i] >= 0 && FindObjectOfType<CardList>().Cards[Lines[i]].CardName == "666")
            {
                SceneManager.LoadScene(6);
            }
        }

        for (int i = 0; i < EnemyLines.Length; i++)
        {
            if (EnemyLines[i] == -1)
            {
                transform.GetChild(4 + i).gameObject.SetActive(false);
            }
            else
            {
                transform.GetChild(4 + i).gameObject.SetActive(true);

                transform.GetChild(4 + i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().myId = EnemyLines[i];
                transform.GetChild(4 + i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().RefreshData();
            }
        }
    }

    /// <summary>
    /// LineId 0 to 3 means own rows and 4 to 7 enemy rows, so 6 is enemy row 2. This clears the
    /// health override and resets that row's health to the card's base value, or to 0 when cardId
    /// is -1. It does not change Lines or EnemyLines.
    /// </summary>
    public void CardUpdate(int LineId, int cardId)
    {
        transform.GetChild(LineId).GetChild(0).GetChild(0).GetComponent<CardDisplay>().Overwrite = false;

        if (cardId != -1)
        {
            if (LineId < 4) LinesHealth[LineId] = FindObjectOfType<CardList>().Cards[cardId].health;
            else EnemyLinesHealth[LineId - 4] = FindObjectOfType<CardList>().Cards[cardId].health;
        }
        else
        {
            if (LineId < 4) LinesHealth[LineId] = 0;
            else EnemyLinesHealth[LineId - 4] = 0;
        }
    }

    public void FinishMove()
    {
        TotalDamage = 0;
        CardDamge = new int[4];

        for (int i = 0; i < Lines.Length; i++)
        {
            if (Lines[i] != -1)
            {
                // An attacker facing an empty enemy row adds its attack to the score. One facing
                // an enemy card damages that card instead.
                if (EnemyLines[i] == -1)
                {
                    if (FindObjectOfType<CardList>().Cards[Lines[i]].attack != 0)
                    {
                        Vector3 Pos = transform.GetChild(i).position;
                        // Only cards with nonzero attack are pushed 0.15 forward on z, and
                        // MoveCardBack pulls them back after 0.5 s.
                        transform.GetChild(i).position = new Vector3(Pos.x, Pos.y, Pos.z + 0.15f);

                        StartCoroutine(MoveCardBack(transform.GetChild(i)));
                    }

                    // Zero-attack cards still add nothing here and still run their sigil.
                    TotalDamage += FindObjectOfType<CardList>().Cards[Lines[i]].attack;

                    Debug.Log(FindObjectOfType<CardList>().Cards[Lines[i]].Sigil);
                    FindObjectOfType<SigilCalc>().RunSigilCodeOnEndMove(FindObjectOfType<CardList>().Cards[Lines[i]].Sigil, i, LinesHealth[i], FindObjectOfType<CardList>().Cards[Lines[i]].attack);
                }
                else
                {
                    if (EnemyLines[i] != -1)
                    {
                        if (FindObjectOfType<CardList>().Cards[Lines[i]].attack != 0)
                        {
                            Vector3 Pos = transform.GetChild(i).position;
                            transform.GetChild(i).position = new Vector3(Pos.x, Pos.y, Pos.z + 0.15f);

                            StartCoroutine(MoveCardBack(transform.GetChild(i)));
                        }

                        CardDamge[i] = FindObjectOfType<CardList>().Cards[Lines[i]].attack;

                        FindObjectOfType<SigilCalc>().RunSigilCodeOnEndMove(FindObjectOfType<CardList>().Cards[Lines[i]].Sigil, i, LinesHealth[i], FindObjectOfType<CardList>().Cards[Lines[i]].attack);
                    }
                }
            }
        }

        // For example, attacks of 2 and 1 into empty rows add 3, so a Score of 3 becomes 6 and
        // Update ends the game on the next frame.
        Score += TotalDamage;

        for (int i = 0; i < Lines.Length; i++)
        {
            // An enemy at health 3 hit for 2 drops to 1 and stays. Hit for 3, it drops to 0,
            // EnemyLines becomes -1, and the card is hidden next frame.
            EnemyLinesHealth[i] -= CardDamge[i];

            if(EnemyLinesHealth[i] <= 0)
                EnemyLines[i] = -1;
        }

        // Cards that are still shown switch to their remaining health. Visibility here is from the
        // last frame, so a card destroyed this move still gets the override until Update hides it.
        for (int i = 0; i < Lines.Length; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().healthOverwrite = LinesHealth[i];
                transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<CardDisplay>().Overwrite = true;
            }

            if (transform.GetChild(i + 4).gameObject.activeSelf)
            {
                transform.GetChild(i + 4).GetChild(0).GetChild(0).GetComponent<CardDisplay>().healthOverwrite = EnemyLinesHealth[i];
                transform.GetChild(i + 4).GetChild(0).GetChild(0).GetComponent<CardDisplay>().Overwrite = true;
            }
        }

        // Sent after the local board has already applied the same damage to EnemyLinesHealth and
        // Score.
        FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcReceiveMoveData", RpcTarget.Others, TotalDamage, CardDamge);
    }

    IEnumerator MoveCardBack(Transform card)
    {
        yield return new WaitForSeconds(0.5f);

        Vector3 cardPos = card.position;
        card.position = new Vector3(cardPos.x, cardPos.y, cardPos.z - 0.15f);
    }

    /// <summary>
    /// Runs the card's death sigil while Lines[id] still holds the card, waits 0.3 s, then adds one
    /// bone and empties the row.
    /// </summary>
    IEnumerator DeleteCard(int id)
    {
        if (id >= 0)
        {
            FindObjectOfType<SigilCalc>().RunSigilCodeOnDeath(FindObjectOfType<CardList>().Cards[Lines[id]].Sigil, id, FindObjectOfType<CardList>().Cards[Lines[id]].attack, 0);
        }

        yield return new WaitForSeconds(0.3f);

        Bones++;

        Lines[id] = -1;
        transform.GetChild(id).GetChild(0).GetChild(0).GetComponent<CardDisplay>().Overwrite = false;
        LinesHealth[id] = 0;
    }

    /// <summary>
    /// The row empties 0.3 s after this call, not at once.
    /// </summary>
    public void RemoveCardReceive(int id)
    {
        StartCoroutine(DeleteCard(id));
    }

    /// <summary>
    /// Gives this player the turn and applies the opponent's move. Score drops by damage, and each
    /// own row loses its LinesDamage entry, which needs at least four values. For example, health 2
    /// hit by 3 goes to -1 and the row is emptied. Rows emptied here do not go through DeleteCard,
    /// so no bone or death sigil comes from them.
    /// </summary>
    public void RecieveMove(int damage, int[] LinesDamage)
    {
        FindObjectOfType<Move>().IsMyTurn = true;

        Score -= damage;

        for (int i = 0; i < Lines.Length; i++)
        {
            LinesHealth[i] -= LinesDamage[i];

            if (LinesHealth[i] <= 0)
                Lines[i] = -1;
        }
    }
}
