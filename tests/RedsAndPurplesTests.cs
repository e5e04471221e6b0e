using System;
using UnityEngine;
using Xunit;



public class RedsAndPurplesTests
{
  static void Place(string name, float row, float col)
  {
    // Show's mapping reversed; a fractional row or column places between cells, e.g. row 3.8 gives
    // y = 3.25, shown in row 4.
    GameObject.Find(name).transform.position = new Vector3(-2.375f + 0.25f * col, 4.2f - 0.25f * row, -1);
  }

  static bool Lost() => string.Concat(Game.Show()).Contains('X');

  // a purple may stand up to 0.13 from a block's centre, just over the cell's edge: then show puts it in the next cell
  [Fact]
  public void RedsStayInsideTheBorderAndPurplesOnTheBlocks()
  {
    Game.New();
    for (int k = 0; k < 6; k++)
    {
      Game.Run("wait 0.5");
      string[] screen = Game.Show();
      for (int i = 0; i < 37; i++)
      {
        for (int j = 0; j < 20; j++)
        {
          // The border is two rows and two columns on each side.
          bool border = i < 2 || i > 34 || j < 2 || j > 17;
          if (screen[i][j] == 'o') { Assert.False(border); }
          if (screen[i][j] == '+') { Assert.True(i < 3 || i > 33 || j < 3 || j > 16); }
        }
      }
    }
  }

  // each way to lose stops the game with X over the black: the reds stand still and the arrows move nothing
  [Theory]
  [InlineData("red")]
  [InlineData("purple")]
  [InlineData("trail")]
  public void ARedOnTheTrailAPurpleOnTheBlackOrTheBlackOnItsTrailLoses(string how)
  {
    Game.New();
    Game.Clear();
    (int row, int col, int dr, int dc, string into, string outward, string along, _) = Game.Corner();

    Game.Step(along, 3);
    Game.Step(into, 3);
    Assert.False(Lost());

    // 0.8 of a cell past the black's cell, on the way in.
    if (how == "red") { Place("red0", row + 3.8f * dr, col + 3 * dc); }
    if (how == "purple") { Place("purple0", row + 3 * dr, col + 3 * dc); }
    // Straight back onto the trail just laid.
    if (how == "trail") { Game.Step(outward, 1); }
    Game.Run("wait 0.1");
    Assert.True(Lost());

    string[] screen = Game.Show();
    Game.Step(along, 2);
    // After a loss the arrows change nothing on screen.
    Assert.Equal(screen, Game.Show());
  }

  // pockets of one cell along the corner, cut with the black's trails: A (2,2), B (4,2), C (2,4), D (4,4), counted from the corner
  [Fact]
  public void FiveRedsWalledApartWinAndTwoInOneRegionDoNot()
  {
    Game.New();
    Game.Clear();
    (int row, int col, int dr, int dc, string into, string outward, string along, string back) = Game.Corner();

    // Trails that wall off the one-cell pockets A, B, C and D; the black ends on the border.
    Game.Step(along, 3); Game.Step(into, 3); Game.Step(back, 2);
    Game.Step(into, 2); Game.Step(along, 2); Game.Step(outward, 2);
    Game.Step(along, 2); Game.Step(outward, 2);
    Game.Step(into, 4); Game.Step(back, 2);
    Assert.False(Lost());

    Place("red0", row + 2 * dr, col + 2 * dc);
    Place("red1", row + 4 * dr, col + 2 * dc);
    Place("red2", row + 2 * dr, col + 4 * dc);
    // red3 and red4 share the big region, so five reds there do not win.
    Place("red3", 18, 8);
    Place("red4", 18, 12);
    Game.Run("wait 8.5");
    Assert.DoesNotContain("text: You win", Game.Show());

    // Now each red is in a region of its own.
    Place("red3", row + 4 * dr, col + 4 * dc);
    Game.Run("wait 8.5");
    Assert.Contains("text: You win", Game.Show());

    // The refresh clears the win message.
    Game.Run("mouse 366 931", "mouseup");
    Assert.DoesNotContain("text: You win", Game.Show());
  }
}
