using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// Adds one card per subfolder of CustomCards next to the game's data folder.
/// </summary>
public class LoadData : MonoBehaviour
{
    public Sprite[] Sigils;

    Texture2D icon = null;

    // Start is called before the first frame update
    void Start()
    {
        LoadCards();
    }

    public void LoadCards()
    {
        // Resolves to a CustomCards folder beside the data folder; it is created if missing, so
        // the first run finds no cards.
        string path = Application.dataPath + "/..//CustomCards/";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string[] Folders = Directory.GetDirectories(path);

        foreach (string folder in Folders)
        {
            Card TempCard = ScriptableObject.CreateInstance<Card>();

            List<string> Temp = new List<string>();

            // A folder without a readable CardData.txt is logged and skipped.
            try
            {
                using (StreamReader sr = new StreamReader(folder + "/CardData.txt"))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        Temp.Add(line);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log("The file could not be read:");
                Debug.LogError(e.Message);
                continue;
            }

            // CardData.txt lines in order are health, attack, sigil index, blood cost, bone cost,
            // name; a short or non-numeric file, or a sigil index outside Sigils, is logged and
            // skipped.
            try
            {
                TempCard.health = int.Parse(Temp[0]);
                TempCard.attack = int.Parse(Temp[1]);
                TempCard.Sigil = int.Parse(Temp[2]);
                // Sigil -1 means no sigil, and so no sigil sprite.
                if (TempCard.Sigil != -1)
                    TempCard.SigilSprite = Sigils[TempCard.Sigil];
                TempCard.bloodCost = int.Parse(Temp[3]);
                TempCard.boneCost = int.Parse(Temp[4]);
                TempCard.CardName = Temp[5];
            }
            catch (System.Exception e)
            {
                Debug.Log("The card data could not be read:");
                Debug.LogError(e.Message);
                continue;
            }

            icon = ReadTexture(folder);

            // A folder with no icon image gives a null texture, and the card then has no art.
            if (icon != null)
                TempCard.image = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));

            FindObjectOfType<CardList>().Cards.Add(TempCard);
        }
    }

    /// <summary>
    /// Looks for icon.png, then icon.jpg, then icon.jpeg; returns null when none exist.
    /// </summary>
    private Texture2D ReadTexture(string path)
    {
        Texture2D tex = null;
        byte[] fileData;

        if(File.Exists(path + "/icon.png"))
        {
            fileData = File.ReadAllBytes(path + "/icon.png");
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the image.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }
        else if (File.Exists(path + "/icon.jpg"))
        {
            fileData = File.ReadAllBytes(path + "/icon.jpg");
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData); 
        }
        else if (File.Exists(path + "/icon.jpeg"))
        {
            fileData = File.ReadAllBytes(path + "/icon.jpeg");
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }

        return tex;
    }
}
