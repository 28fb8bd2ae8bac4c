/*
 * Tests the example's card rules and error paths. Each test builds a scene through the Play base,
 * sets lanes directly with Put or the table's arrays, and drives the game either by calling its
 * methods (FinishMove, the Rpc receivers) or by typing host commands that step frames. It then
 * asserts on the resulting lanes, score, bones, damage, hand or camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths that the jobs rest on. Card ids are the example's: 1 Fox (attack 1,
/// health 2), 2 Wolf (2, 3), 3 Bear (4, 6), 4 Crow (two bones), 6 + N the card with sigil N.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Turns a comma list such as "1,-1,-1,-1" into one id per lane, with -1 as an empty lane.
    /// int.Parse throws on a blank or non-numeric entry.
    /// </summary>
    static int[] Ids(string list)
    {
        return list.Split(',').Select(int.Parse).ToArray();
    }

    /// <summary>
    /// Columns: player lanes, enemy lanes, expected score, enemy lanes afterwards, damage per lane.
    /// Third row: a Bear (attack 4) meets a Fox (health 2), so the Fox dies, its lane becomes -1,
    /// CardDamge records 4 and nothing reaches the score.
    /// </summary>
    [Theory]
    [InlineData("1,-1,-1,-1", "-1,-1,-1,-1", 1, "-1,-1,-1,-1", "0,0,0,0")] // unopposed, to the score
    [InlineData("1,-1,-1,-1", "2,-1,-1,-1", 0, "2,-1,-1,-1", "1,0,0,0")] // opposed, not killing
    [InlineData("3,-1,-1,-1", "1,-1,-1,-1", 0, "-1,-1,-1,-1", "4,0,0,0")] // opposed, killing
    [InlineData("-1,6,-1,-1", "-1,3,-1,-1", 0, "-1,-1,-1,-1", "0,10,0,0")] // sigil 0 slays
    [InlineData("8,-1,-1,-1", "1,-1,-1,-1", 1, "1,-1,-1,-1", "0,0,0,0")] // sigil 2 flies over
    [InlineData("8,-1,-1,-1", "7,-1,-1,-1", 0, "7,-1,-1,-1", "1,0,0,0")] // sigil 1 blocks sigil 2
    [InlineData("13,-1,-1,-1", "-1,-1,-1,-1", 2, "-1,-1,-1,-1", "0,0,0,0")] // sigil 7 at the edge
    [InlineData("-1,13,-1,-1", "2,-1,-1,-1", 2, "2,-1,-1,-1", "1,0,0,0")] // sigil 7 in the middle
    [InlineData("-1,14,-1,-1", "-1,-1,-1,-1", 2, "-1,-1,-1,-1", "0,0,0,0")] // sigil 8
    public void EndOfMove(string lines, string enemy, int score, string enemyAfter, string damage)
    {
        // The hand card of id 0 is not played in this test.
        GameTable table = Table(0);
        for (int i = 0; i < 4; i++)
        {
            Put(table, i, Ids(lines)[i]);
            table.EnemyLines[i] = Ids(enemy)[i];
            // The enemy's lane i is shown through CardUpdate at index i + 4, while the player's
            // lanes use 0 to 3.
            table.CardUpdate(i + 4, Ids(enemy)[i]);
        }
        table.FinishMove();
        Assert.Equal(score, table.Score);
        Assert.Equal(Ids(enemyAfter), table.EnemyLines);
        Assert.Equal(Ids(damage), table.CardDamge);
    }

    [Fact]
    public void SacrificeSigilThreeEndsTheChoiceAndSigilFourSurvives()
    {
        // The Bear is picked from the hand, then the sigil 4 card in slot 1 and the sigil 3 card
        // in slot 0 are clicked. Only the sigil 4 card is left on the table.
        GameTable table = Table(3);
        Put(table, 0, 9);
        Put(table, 1, 10);
        Type("click Front", "click \"Slot 1\"", "click \"Slot 0\"", "wait 1");
        Assert.Equal(new[] { -1, 10, -1, -1 }, table.Lines);
        Assert.True(Named("Place Camera"));
    }

    [Fact]
    public void DamageReceivedKillsCardsAndRunsTheirDeathSigils()
    {
        GameTable table = Table(0);
        Put(table, 0, 11);
        Put(table, 1, 12);
        Put(table, 2, 2);
        // After half a second of frames, cards 11 and 12 have left lanes 0 and 1 while the Wolf in
        // lane 2 stays. Bones reach 5, and a card of id 11 is second in the hand.
        Find<NetworkDataSync>().RpcReceiveMoveData(1, new[] { 2, 2 });
        Type("wait 0.5");
        Assert.Equal(new[] { -1, -1, 2, -1 }, table.Lines);
        Assert.Equal(2 + 3, table.Bones);
        Assert.Equal(11, Hand()[1].myId);
    }

    [Fact]
    public void PlacementsOutOfRangeFromTheOtherPlayerAreDropped()
    {
        Open(2);
        NetworkDataSync sync = Find<NetworkDataSync>();
        // Each call has either a lane or a card id outside what the table accepts, so all eight
        // lanes must stay -1.
        sync.RpcPlaceCard(4, 1);
        sync.RpcPlaceCard(0, 16);
        sync.RpcPlaceEnemyCard(-1, 1);
        sync.RpcPlaceEnemyCard(0, -2);
        Assert.All(Find<GameTable>().Lines.Concat(Find<GameTable>().EnemyLines), id => Assert.Equal(-1, id));
    }

    [Fact]
    public void BoneCostIsPaidOnClickRefundedOnScrollAndRefusedWhenShort()
    {
        // The Crow costs two bones. With 1 bone the click opens no placing view. With 3 bones the
        // click leaves 1, and the scroll gives the 2 back.
        GameTable table = Table(4);
        table.Bones = 1;
        Type("click Front");
        Assert.False(Named("Place Camera"));
        table.Bones = 3;
        Type("click Front");
        Assert.Equal(1, table.Bones);
        Type("scroll");
        Assert.Equal(3, table.Bones);
        Assert.False(Named("Place Camera"));
    }

    [Fact]
    public void BloodCostWaitsForEnoughSacrificesASecondClickUnpicksAndScrollCancels()
    {
        // The Wolf needs two sacrifices. The first pass picks both Foxes, then the scroll cancels.
        // The second pass clicks slot 0 twice, which unpicks it, so only one is picked. Clicking
        // slot 0 again completes the choice, and the Wolf goes to slot 2.
        GameTable table = Table(2);
        Put(table, 0, 1);
        Put(table, 1, 1);
        Type("click Front", "click \"Slot 0\"", "click \"Slot 1\"", "scroll", "wait 1");
        Assert.Equal(new[] { 1, 1, -1, -1 }, table.Lines);
        Type("click Front", "click \"Slot 0\"", "click \"Slot 0\"", "click \"Slot 1\"", "wait 1");
        Assert.Equal(new[] { 1, 1, -1, -1 }, table.Lines);
        Type("click \"Slot 0\"", "wait 1", "click \"Slot 2\"", "wait 1");
        Assert.Equal(new[] { -1, -1, 2, -1 }, table.Lines);
        Assert.Equal(2, table.Bones);
    }

    [Fact]
    public void PlacingSigilNineCopiesTheCardIntoTheHand()
    {
        // Card 15 carries sigil 9. Sacrificing card 0 and placing card 15 leaves exactly one card
        // in the hand, a copy of it.
        GameTable table = Table(15);
        Put(table, 0, 0);
        Type("click Front", "click \"Slot 0\"", "wait 1", "click \"Slot 1\"", "wait 1");
        Assert.Equal(15, table.Lines[1]);
        Assert.Equal(15, Hand().Single().myId);
    }

    [Fact]
    public void MaskTwoStealsIntoAnEmptyLaneAndScrollDropsTheMask()
    {
        GameTable table = Table(0);
        table.EnemyLines[1] = 2;
        // The Wolf in enemy lane 1 moves to the player's empty lane 1.
        Type("click Mask2", "wait 2.6", "click \"Target 1\"");
        Assert.Equal(new[] { -1, 2, -1, -1 }, table.Lines);
        Assert.Equal(-1, table.EnemyLines[1]);
        Type("click Mask1", "wait 2.6", "scroll");
        Assert.Contains("animation: Mask1 Drop", Output.ToString());
        Assert.False(Named("Ability Camera"));
    }

    [Theory]
    [InlineData(1080, 0.21875, 0.5625)] // taller than 16:9
    [InlineData(1920, 0, 1)] // 16:9
    public void CameraCropLetterboxesATallerWindow(int width, double y, double height)
    {
        Screen.width = width;
        Open(0);
        Assert.Equal(y, Camera.main.rect.y, 3);
        Assert.Equal(height, Camera.main.rect.height, 3);
    }

    [Fact]
    public void ScaleHoldsItsLastRotationPastFive()
    {
        GameTable table = Table(0);
        ScaleControll scale = Find<ScaleControll>();
        table.Score = 7;
        Frames(1);
        Assert.Equal(scale.ScoreRotation[10], scale.transform.localEulerAngles);
    }

    [Fact]
    public void TheRowOfCardsTurnsWithAAndD()
    {
        // Pressing D once puts the Wolf first and the Fox last. Two presses of A bring card 15 to
        // the front.
        Open(1);
        Type("key D");
        Assert.Equal(new[] { 2, 1 }, new[] { Hand().First().myId, Hand().Last().myId });
        Type("key A", "key A");
        Assert.Equal(15, Hand().First().myId);
    }
}
