/*
 * Each test opens a scene with Open, drives it through Type's text commands (click, use, key,
 * wait) or through direct calls, and then checks the scene index, named objects, their texts and
 * the console Output that the stubs' print lines reach. Peer objects stand for another player and
 * are made with an action and a room code; Expect takes text expected from the game, and Rpc sends
 * a call to it. Tests that must not reach a server set PUN_SERVER to localhost:1. Card and music
 * files are written under Folder before the scene that reads them is opened.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played through the host's commands.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void MenuOpensPanelsThatEscapeClosesAndTheDeckEditor()
    {
        // The file starts with two ids so that the last assert shows that opening the editor from
        // the menu empties it.
        File.WriteAllText(Path.Combine(Folder, "DeckData.txt"), "1 2");
        Open(0);
        Type("click Host", "click Join");
        // Clicking Join while the host panel is open leaves only the host panel shown.
        Assert.True(Named("Host Panel") && !Named("Join Panel"));
        Type("key Escape", "click Options");
        Assert.True(Named("Options Panel") && !Named("Host Panel"));
        // The wait gives the scene change time to happen, since a scene loads at the end of a
        // frame.
        Type("key Escape", "click Deck", "wait 0.1");
        Assert.Equal(1, Scene);
        Assert.Equal("", File.ReadAllText(Path.Combine(Folder, "DeckData.txt")));
    }

    [Fact]
    public void ConnectsOnceAndWithoutAServerCreateDoesNothing()
    {
        Open(0);
        Open(0);
        // The menu loads twice but connects only once.
        Assert.Single(Regex.Matches(Output.ToString(), "We are connected to the localhost:\\d+ server"));

        PhotonNetwork.Disconnect();
        // From here no server answers, so Create leaves the error text empty and the scene
        // unchanged, with or without a code.
        System.Environment.SetEnvironmentVariable("PUN_SERVER", "localhost:1");
        Open(0);
        Type("click Host", "use Create", "use \"Room Code\" none", "use Create", "wait 0.2");
        Assert.False(PhotonNetwork.IsConnected);
        Assert.Equal("", Text("Host Error"));
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void HostMakesTheRoomWithItsAbilitySetting()
    {
        Open(0);
        Type("click Host", "use Create");
        // With a connection, Create without a code does report an error, unlike the case with no
        // server above.
        Assert.Equal("Please set a room code", Text("Host Error"));
        Type("use \"Room Code\" host", "use Abilities false", "use Create");
        Until(() => Scene == 2);
        Assert.Equal("Waiting for player", Text("Waiting"));
        // With Abilities set to false, no object tagged Mask1 stays at the table.
        Until(() => !GameObject.FindGameObjectWithTag("Mask1"));
    }

    [Fact]
    public void HostWithATakenCodeSeesTheErrorAndStaysInTheMenu()
    {
        // The peer holds the code first, so the game's own create fails.
        using var other = new Peer("create", "taken");
        Open(0);
        Type("click Host", "use \"Room Code\" taken", "use Create");
        Until(() => Text("Host Error").StartsWith("Create room failed"));
        // Two more frames check that the failure never loads the table later.
        Frames(2);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void JoinNeedsARoomWithSpace()
    {
        // Two peers fill the room full, and a third opens the room open with one player in it.
        using var first = new Peer("create", "full");
        using var second = new Peer("join", "full");
        using var host = new Peer("create", "open");
        Open(0);
        Type("click Join", "use \"Join Room\"");
        Assert.Equal("Please type in room code", Text("Join Error"));
        Type("use \"Join Code\" none", "use \"Join Room\"");
        // No peer made a room with the code none.
        Until(() => Text("Join Error").StartsWith("Join room failed: "));
        Type("use \"Join Code\" full", "use \"Join Room\"");
        Until(() => Text("Join Error").EndsWith("full"));
        Type("use \"Join Code\" open", "use \"Join Room\"");
        Until(() => Scene == 2);
        // The waiting host sees two players once the game has joined.
        host.Expect("\"count\":2");
        Until(() => !Named("Waiting"));
    }

    [Fact]
    public void LocalOpensTheTableOffline()
    {
        System.Environment.SetEnvironmentVariable("PUN_SERVER", "localhost:1");
        Open(0);
        Type("click Host", "use Local", "wait 0.1");
        Assert.Equal(2, Scene);
        // Even with no server that can be reached, Local leaves PhotonNetwork reporting a
        // connection.
        Assert.True(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void OptionsChangeTheSettings()
    {
        Open(0);
        Type("click Options", "use Quality 3", "use \"Window Mode\" 2");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        QualitySettings.SetQualityLevel(1);
        // One frame is enough for the Quality dropdown to follow a level that was set elsewhere.
        Frames(1);
        Assert.Equal(1, Named("Quality").GetComponent<Dropdown>().value);
    }

    [Fact]
    public void DeckEditorBuildsTheDeckTheGameDrawsFrom()
    {
        Open(1);
        // The editor's hand shows ids 1 to 15 in order.
        Assert.Equal(Enumerable.Range(1, 15), Hand().Select(d => d.myId));
        Type("click Front 2", "click Front 2");
        Assert.Equal(new[] { "Fox 1x", "Wolf 3x" }, Enumerable.Range(1, 2).Select(i => Named("Deck List").transform.GetChild(i).GetComponent<Text>().text));
        Type("use Clear", "wait 0.1", "click Front", "use Save", "wait 0.1");
        Deck deck = Find<Deck>();
        Assert.Equal(13, deck.DeckCardIds.Count);
        Open(2);
        Type("use Draw");
        // The same Deck instance survives the load of the table, so a draw there takes one of the
        // saved ids and 13 becomes 12.
        Assert.Same(deck, Find<Deck>());
        Assert.Equal(12, deck.DeckCardIds.Count);
    }

    [Fact]
    public void CustomCardsLoadAndAFolderWithoutCardDataIsSkipped()
    {
        // Each card folder gets six lines of data. Folder f has only two lines, which gives the
        // read error. Folder e has its icon deleted, which gives the missing-file error. The jpg
        // and jpeg icons of b and c still load.
        AddCard("a", "2\n1\n0\n1\n0\nAsh");
        AddCard("b", "3\n2\n-1\n0\n1\nBirch");
        AddCard("c", "4\n3\n1\n2\n0\nCedar");
        File.Move(Path.Combine(Folder, "CustomCards", "b", "icon.png"), Path.Combine(Folder, "CustomCards", "b", "icon.jpg"));
        File.Move(Path.Combine(Folder, "CustomCards", "c", "icon.png"), Path.Combine(Folder, "CustomCards", "c", "icon.jpeg"));
        // A folder with no card data gives no card.
        Directory.CreateDirectory(Path.Combine(Folder, "CustomCards", "d"));
        AddCard("e", "1\n1\n-1\n0\n0\nElm");
        File.Delete(Path.Combine(Folder, "CustomCards", "e", "icon.png"));
        AddCard("f", "2\n1");
        Open(1);
        Assert.Contains("error: Could not find file", Output.ToString());
        Assert.Contains("The card data could not be read:", Output.ToString());
        // Entries after the first 16 are the custom cards. Sorted, they are the four that loaded,
        // and Elm is among them even though its icon is missing.
        Assert.Equal(new[] { "Ash", "Birch", "Cedar", "Elm" }, Find<CardList>().Cards.Skip(16).Select(c => c.CardName).OrderBy(n => n));
        Assert.False(Hand().Single(d => d.textName.text == "Birch").sigilImage.gameObject.activeSelf);
    }

    [Fact]
    public void CustomMusicPlaysAtTheTable()
    {
        Directory.CreateDirectory(Path.Combine(Folder, "CustomMusic"));
        using (var wav = new BinaryWriter(File.Create(Path.Combine(Folder, "CustomMusic", "song.wav"))))
        {
            // 16-bit mono at 8000 Hz: 32000 bytes are two seconds.
            wav.Write("RIFF"u8);
            // The RIFF size counts 4 bytes for WAVE, 24 for the fmt chunk and 8 for the data
            // header, plus the 32000 data bytes.
            wav.Write(36 + 32000);
            wav.Write("WAVEfmt "u8);
            // After the fmt chunk size 16, 0x10001 packs format 1 and one channel as two
            // little-endian shorts. Then come 8000 Hz and 16000 bytes a second, and 0x100002 packs
            // block align 2 with 16 bits. WavSeconds divides 32000 by 16000, which prints 2.0 s.
            foreach (int field in new[] { 16, 0x10001, 8000, 16000, 0x100002 })
                wav.Write(field);
            wav.Write("data"u8);
            wav.Write(32000);
            wav.Write(new byte[32000]);
        }
        Open(0);
        Type("click Options", "use Song 0", "key Escape", "click Host", "use Local", "wait 0.2");
        Assert.Contains("sound: Music plays song.wav (2.0 s)", Output.ToString());
        // With a custom song chosen, no Ambience object remains at the table.
        Assert.False(Named("Ambience"));
    }

    [Fact]
    public void DrawTakesACardFromTheDeckOrTheFreeOne()
    {
        Open(2);
        Type("use Draw");
        Assert.Single(Hand());
        // Drawing one card leaves 11 of the 12 ids the deck holds here.
        Assert.Equal(11, Find<Deck>().DeckCardIds.Count);
        Assert.False(Named("CardSelect"));
        Find<Deck>().DeckCardIds.Clear();
        // After the deck is emptied and move data arrives, the Draw object is gone, and Free adds
        // a card with id 0 as the second card in hand.
        Find<NetworkDataSync>().RpcReceiveMoveData(0, new int[4]);
        Assert.False(Named("Draw"));
        Type("use Free");
        Assert.Equal(0, Hand()[1].myId);
    }

    [Fact]
    public void PlayingACardPlacesItForBothPlayers()
    {
        using Peer other = HostWithPeer("play");
        Type("use Free", "click Front", "click \"Slot 0\"", "wait 1");
        Assert.Equal(0, Find<GameTable>().Lines[0]);
        // RpcPlaceCard takes the line and then the card id, as the later call with [1,2] that
        // makes EnemyLines[1] equal 2 shows.
        other.Expect("\"RpcPlaceCard\",\"args\":[0,0]");
        other.Rpc("RpcPlaceCard", "[1,0]");
        Until(() => Named("Enemy 1"));
    }

    [Fact]
    public void TheBellEndsTheTurnForBothPlayers()
    {
        using Peer other = HostWithPeer("bell");
        GameTable table = Find<GameTable>();
        other.Rpc("RpcPlaceCard", "[1,2]");
        Until(() => table.EnemyLines[1] == 2);
        Put(table, 0, 1);
        Put(table, 1, 3);
        Type("use Free", "click Bell");
        Assert.Equal(1, table.Score);
        Assert.Equal(-1, table.EnemyLines[1]);
        other.Expect("\"RpcReceiveMoveData\",\"args\":[1,[0,4,0,0]]");
        other.Rpc("RpcReceiveMoveData", "[2,[2,0,0,0]]");
        Until(() => Find<Move>().IsMyTurn);
        Type("wait 0.5");
        Assert.Equal(-1, table.Score);
        Assert.Equal(new[] { -1, 3, -1, -1 }, table.Lines);
        Assert.Equal(1, table.Bones);
        Assert.True(Named("CardSelect"));
    }

    [Fact]
    public void MaskOneRemovesTheEnemyCardForBothPlayers()
    {
        using Peer other = HostWithPeer("masks");
        GameTable table = Find<GameTable>();
        other.Rpc("RpcPlaceCard", "[2,1]");
        Until(() => table.EnemyLines[2] == 1);
        Type("click Mask1", "wait 2.6", "click \"Target 2\"");
        Assert.Equal(-1, table.EnemyLines[2]);
        other.Expect("\"EnableAbilityMask\",\"args\":[0]");
        other.Expect("\"RpcPlaceEnemyCard\",\"args\":[2,-1]");
        other.Rpc("EnableAbilityMask", "[1]");
        Until(() => Named("Enemy Mask2"));
        other.Rpc("RpcPlaceEnemyCard", "[0,-1]");
        Until(() => !Named("Enemy Mask2"));
    }

    [Fact]
    public void ScoreFiveWinsAndMinusFiveLoses()
    {
        using Peer other = HostWithPeer("win");
        GameTable table = Find<GameTable>();
        // The 4 here plus the point from the bell reaches the 5 that wins, and the peer is then
        // alone in the room, with count 1.
        table.Score = 4;
        Put(table, 0, 1);
        Type("click Bell", "wait 0.1");
        Assert.Equal("You won", Text("Result"));
        other.Expect("\"count\":1");
        // Five seconds after the result, the game returns to the menu.
        Type("wait 5");
        Assert.Equal(0, Scene);
        Open(2);
        // On a fresh table, move data whose first value is 5 ends the game with a loss.
        Find<NetworkDataSync>().RpcReceiveMoveData(5, new int[4]);
        Type("wait 0.1");
        Assert.Equal("You lost", Text("Result"));
    }

    [Fact]
    public void ViewsStepWithWAndSAndTheBellRingsFromAView()
    {
        GameTable table = Table(0);
        Type("key W", "key W");
        // Two W presses leave view 2 shown, so each press steps one view.
        Assert.True(Named("View 2") && !Named("View 1"));
        Type("key S", "click Bell");
        Assert.True(Named("View 1"));
        Assert.DoesNotContain("error:", Output.ToString());
        Assert.False(Find<Move>().IsMyTurn);
        table.Score = 2;
        table.Bones = 3;
        Frames(1);
        // With score 2, the scale is expected at entry 7 of ScoreRotation, and Bones shows the
        // bone count as text.
        Assert.Equal(Find<ScaleControll>().ScoreRotation[7], Named("Scale").transform.localEulerAngles);
        Assert.Equal("3", Text("Bones"));
    }

    [Fact]
    public void ScreenLetterboxesTheCameraUnlessAndroidFixLeavesItWhole()
    {
        Screen.width = 2560;
        Open(0);
        // At 2560 by 1080 the camera keeps 0.75 of the width, which is 1920/2560, the width a 16:9
        // picture takes at a height of 1080.
        Assert.Equal(0.75, Camera.main.rect.width, 3);
        // The builder is replaced so that each scene adds AndroidFix to the main camera, which
        // then keeps the full width.
        Engine.Register(scene =>
        {
            Scenes.Build(scene);
            Camera.main.gameObject.AddComponent<AndroidFix>();
        });
        Open(0);
        Assert.Equal(1f, Camera.main.rect.width);
    }

    [Fact]
    public void CreditsGoBackToTheMenu()
    {
        Open(5);
        Type("use Back", "wait 0.1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void ACardNamed666OpensTheLinkAndQuits()
    {
        AddCard("evil", "1\n0\n-1\n0\n0\n666");
        Open(2);
        Find<NetworkDataSync>().RpcPlaceEnemyCard(0, 16);
        Type("wait 0.1");
        Assert.Equal(6, Scene);
        Type("wait 10");
        Assert.Contains("open: https://", Output.ToString());
        // Ten seconds on, the link has been printed as opened and the quit flag is set.
        Assert.True(Engine.Quit);
    }
}
