/*
 * Keeps the player's list of card ids, using the default list at start when it is empty. Save goes
 * to scene 0, and Clear reloads the current scene.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Deck : MonoBehaviour
{
    public List<int> DeckCardIds;
    public List<int> DeafultDeck;

    // Start is called before the first frame update
    void Start()
    {
        if (DeckCardIds.Count == 0)
            DeckCardIds = DeafultDeck;
    }

    public void Save()
    {
        SceneManager.LoadScene(0);
    }

    public void Clear()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
