/*
 * Builds each scene's objects in code when Engine, given Build by Host, loads a scene index: 0 is
 * the menu, 1 the deck editor, 2 the table, 3 and 4 the two endings, 5 the credits and 6 ARG; any
 * other index builds nothing. Builders wire the game's scripts together through their public
 * fields and put Control components on on-screen controls, whose Call lambdas Host's `use` runs.
 * Cards must run before CardShape, since it sets the static prefabs each PlayCard gets. Menu,
 * DeckEditor and Table each look for objects left from an earlier scene before making their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// An on-screen control: `use NAME VALUE` makes the call that its event would make.
/// </summary>
public class Control : MonoBehaviour
{
    /// <summary>
    /// Gets the words after the control's name in a `use` line, joined with single spaces; each
    /// builder's lambda parses that string as it needs.
    /// </summary>
    public Action<string> Call;
}

/// <summary>
/// Makes each scene's objects in code, with the fields, tags, layers and child order that the
/// scripts look up, as the engine would load them from the scene files. Art is missing, so every
/// sprite stays null.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// A name's index here is the Sigil number its card gets in Cards; the length also sizes
    /// LoadData's sprite array, and the array itself goes to SigilCalc.
    /// </summary>
    static readonly string[] SigilNames = { "Slayer", "Guard", "Flyer", "Worthy", "Undying", "Homing", "Bony", "Split", "Fork", "Twin" };

    /// <summary>
    /// Set by Cards and read by CardShape, which is why each scene calls Cards before making any
    /// card shape.
    /// </summary>
    static GameObject fall, sacrifice;

    public static void Build(int scene)
    {
        Console.WriteLine("scene " + scene);
        switch (scene)
        {
            case 0:
                Menu();
                break;
            case 1:
                DeckEditor();
                break;
            case 2:
                Table();
                break;
            case 3:
                End("You won");
                break;
            case 4:
                End("You lost");
                break;
            case 5:
                GameObject credits = Make("Credits");
                credits.AddComponent<Text>().text = "Made by the developers of this game. Thanks for playing!";
                CreditsLeave leave = credits.AddComponent<CreditsLeave>();
                Control(Make("Back"), value => leave.LoadMenu());
                break;
            case 6:
                Make("ARG").AddComponent<ARG>();
                break;
        }
    }

    static void Menu()
    {
        GameObject camera = Make("Menu Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraCrop>();
        MenuRaycast menu = camera.AddComponent<MenuRaycast>();
        foreach (string name in new[] { "Host", "Join", "Deck", "Options", "People" })
        {
            // The five menu buttons sit at the root with a Collider, layer 8 and a Rigidbody;
            // layer 8 is also the layer of the card prefab's Front.
            GameObject button = Clickable(name, "Untagged");
            button.layer = 8;
            button.AddComponent<Rigidbody>();
        }

        GameObject lobbyHolder = Make("Lobby");
        Lobbycontrol lobby = lobbyHolder.AddComponent<Lobbycontrol>();
        lobbyHolder.AddComponent<Netcontrol>();
        lobby.index = 2;

        // The three panels start inactive, so `look` lists nothing under them and `click` finds
        // nothing inside until something activates them.
        menu.HostPannel = Make("Host Panel", null, false);
        Control(Make("Room Code", menu.HostPannel), lobby.UpdateRoomCode);
        // bool.Parse takes true or false in any case; anything else throws, and Host prints it as
        // an error.
        Control(Make("Abilities", menu.HostPannel), value => lobby.ChangeAbilitySetting(bool.Parse(value)));
        Control(Make("Create", menu.HostPannel), value => lobby.CreateRoom());
        Control(Make("Local", menu.HostPannel), value => lobby.Local());
        lobby.HostError = Label("Host Error", menu.HostPannel, "");

        menu.JoinPannel = Make("Join Panel", null, false);
        Control(Make("Join Code", menu.JoinPannel), lobby.UpdateRoomCode);
        Control(Make("Join Room", menu.JoinPannel), value => lobby.Join());
        lobby.JoinError = Label("Join Error", menu.JoinPannel, "");

        menu.OptionsPannel = Make("Options Panel", null, false);
        OptionsLoad options = menu.OptionsPannel.AddComponent<OptionsLoad>();
        options.graphicsQuality = Choice("Quality", menu.OptionsPannel, lobby.ChangeGraphicsQuality);
        options.fullscreenMode = Choice("Window Mode", menu.OptionsPannel, lobby.ChangeWindowedMode);
        // The controller is looked up when the control is used, not when the menu is built, so it
        // finds whichever CustomCongController exists then, including one made on an earlier menu
        // load.
        Control(Make("Song", menu.OptionsPannel), value => Object.FindObjectOfType<CustomCongController>().UpdateId(value));

        // Music is made only when no CustomCongController exists, so a return to the menu adds no
        // second one while the first is still around.
        if (!Object.FindObjectOfType<CustomCongController>())
        {
            GameObject music = Make("Music");
            music.AddComponent<CustomCongController>().musicAnalysis = music;
            music.AddComponent<AudioSource>();
            music.AddComponent<DontDestroyOnLoad>();
        }
    }

    static void DeckEditor()
    {
        GameObject card = Cards();
        // Every Deck found is destroyed and a fresh one made with the default list.
        foreach (Deck kept in Object.FindObjectsOfType<Deck>())
            Object.Destroy(kept.gameObject);
        Deck deck = NewDeck();
        deck.gameObject.AddComponent<DontDestroyOnLoad>();

        GameObject camera = Make("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Raycast>().DeckSelect = true;

        GameObject hand = Make("Hand");
        hand.AddComponent<ObjectArray>();
        InstantiateDeck spawner = Make("Spawner").AddComponent<InstantiateDeck>();
        spawner.card = card;
        spawner.hand = hand.transform;

        GameObject list = Make("Deck List");
        DisplayDeck display = list.AddComponent<DisplayDeck>();
        // The row template is a Text made inactive at once, so neither it nor `look` shows it.
        display.Instance = Label("Row", list, "").gameObject;
        display.Instance.SetActive(false);

        Make("Card Sound Player").AddComponent<AudioSource>();
        Control(Make("Save"), value => deck.Save());
        Control(Make("Clear"), value => deck.Clear());
    }

    static void Table()
    {
        GameObject card = Cards();
        CardList list = Object.FindObjectOfType<CardList>();
        // The table can be reached without the deck editor; then a deck with the default list is
        // made here, without the DontDestroyOnLoad component the editor adds.
        if (!Object.FindObjectOfType<Deck>())
            NewDeck();
        Make("Card Sound Player").AddComponent<AudioSource>();
        AudioSource bell = Make("Bell Sound").AddComponent<AudioSource>();
        Make("Ambience").AddComponent<AudioSource>();

        GameObject hand = Make("Hand");
        hand.AddComponent<ObjectArray>();
        Make("Hand Keeper").AddComponent<Enable>().shit = hand;
        // The rig starts inactive with an Arm, Wrist, Palm, Fingers chain, four fingers and two
        // inactive Worn Mask objects under Fingers; its Animator goes to AbilityTrigger below.
        GameObject rig = Make("Hand Rig", null, false);
        Animator handAnimation = rig.AddComponent<Animator>();
        GameObject fingers = Make("Fingers", Make("Palm", Make("Wrist", Make("Arm", rig))));
        for (int i = 0; i < 4; i++)
            Make("Finger " + i, fingers);
        Make("Worn Mask1", fingers, false);
        Make("Worn Mask2", fingers, false);

        // The camera's children come first, so that a view's Raycast runs before the camera's own.
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // Resulting child order: Sacrifice Camera, View 1, View 2, Place Camera, Ability Camera,
        // then Overlay; every view starts inactive.
        View("Sacrifice Camera", camera).AddComponent<SacrificeRaycast>();
        for (int i = 1; i <= 2; i++)
        {
            // These two views get a Raycast with Child set and the bell sound, unlike the camera's
            // own Raycast below, which leaves Child unset.
            Raycast view = View("View " + i, camera).AddComponent<Raycast>();
            view.Child = true;
            view.BellSound = bell;
        }
        View("Place Camera", camera).AddComponent<PlayCardRaycast>();
        View("Ability Camera", camera).AddComponent<AbilityRaycast>();
        Make("Screen Cover", Make("Overlay", camera)).AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        camera.AddComponent<CameraCrop>();
        camera.AddComponent<Raycast>().BellSound = bell;
        Move move = camera.AddComponent<Move>();
        move.IsMyTurn = true;
        move.WaitingForPlayerText = Label("Waiting", null, "Waiting for player").gameObject;
        camera.AddComponent<AbilityTrigger>().HandAnimation = handAnimation;

        GameObject tableHolder = Make("Table");
        GameTable table = tableHolder.AddComponent<GameTable>();
        // One entry per lane on each side, matching the four Lane and four Enemy shapes made
        // below.
        table.Lines = new[] { -1, -1, -1, -1 };
        table.EnemyLines = new[] { -1, -1, -1, -1 };
        table.CardPrefab = card;
        table.PlayerHand = hand;
        table.BoneDisplay = Label("Bones", null, "0");
        // i from 0 to 3 gives Lane 0 to Lane 3 and i from 4 to 7 gives Enemy 0 to Enemy 3, all
        // inactive.
        for (int i = 0; i < 8; i++)
            CardShape(i < 4 ? "Lane " + i : "Enemy " + (i - 4), tableHolder, false);

        for (int i = 0; i < 4; i++)
        {
            // Each row i gets a sacrifice slot tagged SacrificeSelection with an inactive Mark
            // child, and an ability target; both carry RowId i.
            GameObject slot = Clickable("Slot " + i, "SacrificeSelection");
            slot.AddComponent<SacrificeCollider>().RowId = i;
            Make("Mark", slot, false);
            Clickable("Target " + i, "Untagged").AddComponent<AbilityCollider>().RowId = i;
        }
        foreach (string name in new[] { "Bell", "Mask1", "Mask2" })
            Clickable(name, name).AddComponent<Animator>();

        GameObject select = Make("CardSelect");
        Control(Make("Draw", select), value => table.TakeCard(0));
        Control(Make("Free", select), value => table.TakeCard(1));
        GameObject masks = Make("Enemy Masks");
        Make("Enemy Mask1", masks, false);
        Make("Enemy Mask2", masks, false);
        GameObject sync = Make("Sync");
        NetworkDataSync data = sync.AddComponent<NetworkDataSync>();
        data.SelectCard = select;
        data.MaskHolder = masks;
        // PhotonNetwork delivers an incoming RPC to behaviours on objects that carry a PhotonView,
        // so this is what lets NetworkDataSync receive them.
        sync.AddComponent<PhotonView>();

        SigilCalc rules = Make("Rules").AddComponent<SigilCalc>();
        rules.list = list;
        rules.SigilNames = SigilNames;
        ScaleControll scale = Make("Scale").AddComponent<ScaleControll>();
        scale.table = table;
        // Range(-5, 11) gives scores -5 to 5, each turned into a z rotation of six degrees a
        // point: index 0 is -30, index 5 is 0 and index 10 is 30.
        scale.ScoreRotation = Enumerable.Range(-5, 11).Select(score => new Vector3(0f, 0f, score * 6f)).ToArray();
    }

    static void End(string message)
    {
        GameObject result = Make("Result");
        result.AddComponent<Text>().text = message;
        result.AddComponent<BackToMenu>();
    }

    /// <summary>
    /// The card list with the base cards, and the card prefab with its particles under an inactive
    /// holder, so that lookups never find them.
    /// </summary>
    static GameObject Cards()
    {
        GameObject holder = Make("Cards");
        // Arguments run name, health, attack, sigil, blood cost, bone cost, so Fox has 2 health
        // and 1 attack; these six base cards take indices 0 to 5, so the sigil cards appended
        // after them start at 6.
        var cards = new List<Card> { NewCard("Pebble", 1, 0, -1, 0, 0), NewCard("Fox", 2, 1, -1, 1, 0), NewCard("Wolf", 3, 2, -1, 2, 0),
            NewCard("Bear", 6, 4, -1, 3, 0), NewCard("Crow", 1, 1, -1, 0, 2), NewCard("Boar", 3, 2, -1, 0, 4) };
        // Each sigil card has 2 health, 1 attack, blood cost 1, no bone cost and sigil i; Slayer
        // is card 6 with sigil 0.
        for (int i = 0; i < SigilNames.Length; i++)
            cards.Add(NewCard(SigilNames[i], 2, 1, i, 1, 0));
        holder.AddComponent<CardList>().Cards = cards;
        holder.AddComponent<LoadData>().Sigils = new Sprite[SigilNames.Length];

        GameObject prefabs = Make("Prefabs", null, false);
        fall = Make("Falling Dust", prefabs);
        sacrifice = Make("Sacrifice Smoke", prefabs);
        GameObject card = CardShape("Card", prefabs, true);
        // Child 0 is the Front that CardShape makes first; it alone gets a Collider and layer 8.
        card.transform.GetChild(0).gameObject.AddComponent<Collider>();
        card.transform.GetChild(0).gameObject.layer = 8;
        return card;
    }

    static Card NewCard(string name, int health, int attack, int sigil, int bloodCost, int boneCost)
    {
        Card card = ScriptableObject.CreateInstance<Card>();
        card.CardName = name;
        card.health = health;
        card.attack = attack;
        card.Sigil = sigil;
        card.bloodCost = bloodCost;
        card.boneCost = boneCost;
        return card;
    }

    static Deck NewDeck()
    {
        Deck deck = Make("Deck").AddComponent<Deck>();
        // Enumerable.Range(1, 12) is the twelve values 1 to 12.
        deck.DeafultDeck = Enumerable.Range(1, 12).ToList();
        return deck;
    }

    /// <summary>
    /// Builds the root, then Front with an Animator and a PlayCard given the two static prefabs,
    /// then Display with a CardDisplay wired to Name, Health and Attack labels and Art and Sigil
    /// images. Only the root takes the active flag; the rest are active under it.
    /// </summary>
    static GameObject CardShape(string name, GameObject parent, bool active)
    {
        GameObject root = Make(name, parent, active);
        GameObject front = Make("Front", root);
        front.AddComponent<Animator>();
        PlayCard play = front.AddComponent<PlayCard>();
        play.ParticlesFall = fall;
        play.ParticlesSacrifice = sacrifice;
        GameObject display = Make("Display", front);
        CardDisplay card = display.AddComponent<CardDisplay>();
        card.textName = Label("Name", display, "");
        card.textHealth = Label("Health", display, "");
        card.textDamage = Label("Attack", display, "");
        card.cardImage = Make("Art", display).AddComponent<Image>();
        card.sigilImage = Make("Sigil", display).AddComponent<Image>();
        return root;
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // The parent is set before the active flag, and a null parent leaves the object at the
        // scene root.
        if (parent != null)
            made.transform.parent = parent.transform;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// An inactive camera under the main one.
    /// </summary>
    static GameObject View(string name, GameObject parent)
    {
        GameObject view = Make(name, parent, false);
        view.AddComponent<Camera>();
        return view;
    }

    static GameObject Clickable(string name, string tag)
    {
        GameObject made = Make(name);
        made.tag = tag;
        made.AddComponent<Collider>();
        return made;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Dropdown Choice(string name, GameObject parent, Action<int> call)
    {
        Dropdown dropdown = Make(name, parent).AddComponent<Dropdown>();
        // The value is parsed as an integer and stored on the Dropdown before the callback runs,
        // so `look` shows the new value; a non-integer throws before either happens.
        Control(dropdown.gameObject, value =>
        {
            dropdown.value = int.Parse(value);
            call(dropdown.value);
        });
        return dropdown;
    }

    static void Control(GameObject holder, Action<string> call)
    {
        // Host's `use` finds the holder by name, so the object's name is what the command must
        // give.
        holder.AddComponent<Control>().Call = call;
    }
}
