using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played through the host's commands.
/// </summary>
public class JobTests : Play
{
    static readonly byte[] Png = Convert.FromHexString("89504E470D0A1A0A0000000D4948445200000004000000030802000000000000000000000049444154");
    static readonly byte[] Jpeg = Convert.FromHexString("FFD8FFC0000B080003000401011100FFD9");

    [Fact]
    public void HostWithATakenCodeSeesTheErrorAndStaysInTheMenu()
    {
        using var other = new Peer("create", "taken");
        Open(0);
        Type("click Host", "use \"Room Code\" taken", "use Create");
        Until(() => Named("Host Error").GetComponent<Text>().text.StartsWith("Create room failed"));
        Frames(2);
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void CustomCardsLoadAndAFolderWithoutCardDataIsSkipped()
    {
        AddCard("a", "2\n1\n0\n1\n0\nAsh", "icon.png", Png);
        AddCard("b", "3\n2\n-1\n0\n1\nBirch", "icon.jpg", Jpeg);
        AddCard("c", "4\n3\n1\n2\n0\nCedar", "icon.jpeg", Jpeg);
        Directory.CreateDirectory(Path.Combine(Folder, "CustomCards", "d"));
        Open(1);

        Assert.Contains("error: Could not find file", Output.ToString());
        Assert.Equal(new[] { "Ash", "Birch", "Cedar" }, Find<CardList>().Cards.Skip(16).Select(c => c.CardName).OrderBy(n => n));
        Assert.False(Hand().Single(d => d.textName.text == "Birch").sigilImage.gameObject.activeSelf);
    }

    [Fact]
    public void ViewsStepWithWAndSAndTheBellRingsFromAView()
    {
        Open(2);
        Find<Move>().IsOtherPlayerConnected = true;
        Type("key W", "key W");
        Assert.True(Named("View 2") && !Named("View 1"));
        Type("key S", "click Bell");
        Assert.True(Named("View 1"));
        Assert.DoesNotContain("error:", Output.ToString());
        Assert.Contains("animation: Bell Ring", Output.ToString());
        Assert.False(Find<Move>().IsMyTurn);
    }

    void AddCard(string folder, string data, string icon, byte[] image)
    {
        string path = Path.Combine(Folder, "CustomCards", folder);
        Directory.CreateDirectory(path);
        File.WriteAllText(Path.Combine(path, "CardData.txt"), data);
        File.WriteAllBytes(Path.Combine(path, icon), image);
    }
}
