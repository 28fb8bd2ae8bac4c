/*
 * Shows the CardList entry at index myId in the name, health, attack, art and sigil widgets.
 */
using UnityEngine;
using UnityEngine.UI;


public class CardDisplay : MonoBehaviour
{
    public int myId;

    public CardList list;

    public Text textName;
    public Text textHealth;
    public Text textDamage;

    public Image cardImage;
    public Image sigilImage;

    /// <summary>
    /// While Overwrite is set, the health text shows healthOverwrite instead of the card's base
    /// health. GameTable writes remaining health into it after a move.
    /// </summary>
    public int healthOverwrite;
    public bool Overwrite;

    // Start is called before the first frame update
    void Start()
    {
        list = FindObjectOfType<CardList>();
    }

    /// <summary>
    /// Refreshes on every enable so a reused slot shows its current myId. The list is looked up
    /// here because OnEnable runs before Start.
    /// </summary>
    private void OnEnable()
    {
        list = FindObjectOfType<CardList>();
        RefreshData();
    }


    public void RefreshData()
    {
        textName.text = list.Cards[myId].CardName;

        if(!Overwrite)
            textHealth.text = list.Cards[myId].health.ToString();
        else
            textHealth.text = healthOverwrite.ToString();

        textDamage.text = list.Cards[myId].attack.ToString();

        cardImage.sprite = list.Cards[myId].image;

        if (list.Cards[myId].Sigil != -1)
        {
            sigilImage.gameObject.SetActive(true);
            sigilImage.sprite = list.Cards[myId].SigilSprite;
        }  
        else
            sigilImage.gameObject.SetActive(false);
    }
}
