/*
 * xUnit tests of moving the black with the arrow keys and by pressing the on-screen piko arrows
 * with mouse or touch.
 */
using System;
using Xunit;



public class SteerTests
{
  const string Unlit = "pikoUp1off pikoUp2off pikoDown1off pikoDown2off pikoRight1off pikoRight2off pikoLeft1off pikoLeft2off";

  [Fact]
  public void ArrowKeysMoveTheBlackAndLayATrailThatBecomesBlocksOnTheBorder()
  {
    Game.New();
    Game.Clear();
    (int row, int col, int dr, int dc, string into, string outward, string along, string back) = Game.Corner();

    // A step out of the field leaves the black where it is and hides the piko.
    Game.Step(outward, 1);
    Assert.Equal((row, col), Game.Black());
    Assert.DoesNotContain("piko", Game.Show()[37]);

    // Held for one second, the key moves the black four to eight cells.
    Game.Run("press " + along, "wait 1", "release " + along);
    (int r, int c) = Game.Black();
    Assert.Equal(row, r);
    Assert.InRange(Math.Abs(c - col), 4, 8);

    Game.Step(into, 3);
    // Going back one cell short of the way it came stops the black at col + dc, on the border.
    Game.Step(back, Math.Abs(c - col) - 1);
    string[] screen = Game.Show();
    Assert.Equal((row + 3 * dr, col + dc), Game.Black());
    // Reaching the border turns the trail, down column c and back along row + 3dr, into blocks.
    Assert.Equal('#', screen[row + 2 * dr][c]);
    for (int j = Math.Min(c, col + 2 * dc); j <= Math.Max(c, col + 2 * dc); j++) { Assert.Equal('#', screen[row + 3 * dr][j]); }

    Game.Step(along, 1);
    Assert.Equal((row + 3 * dr, col + 2 * dc), Game.Black());
    Assert.DoesNotContain("X", string.Concat(Game.Show()));
  }

  [Theory]
  [InlineData("mouse", "mouseup")]
  [InlineData("touch", "untouch")]
  public void ThePikoLightsTheArrowAndMovesTheBlackUntilRelease(string press, string release)
  {
    Game.New();
    Game.Clear();
    (int row, int col) = Game.Black();
    string arrow = col == 0 ? "Right" : "Left";

    // The press lands on the arrow pointing away from the corner.
    Game.Run(press + (col == 0 ? " 414 216" : " 126 216"), "wait 0.5");
    Assert.Contains("piko" + arrow + "1on piko" + arrow + "2on", Game.Show()[37]);

    Game.Run(release, "wait 0.3");
    (int r, int c) = Game.Black();
    Assert.Equal(row, r);
    Assert.InRange(Math.Abs(c - col), 2, 4);
    Assert.Contains(Unlit, Game.Show()[37]);

    Game.Run("wait 0.3");
    Assert.Equal((r, c), Game.Black());
  }

  [Fact]
  public void APressAwayFromTheArrowsMovesNothingAndAPressWhileHiddenShowsThePiko()
  {
    Game.New();
    Game.Clear();
    (int row, int col) = Game.Black();

    // A press between the arrows moves nothing.
    Game.Run("mouse 270 216", "wait 0.4", "mouseup");
    Assert.Equal((row, col), Game.Black());

    Game.Step(row == 0 ? "UpArrow" : "DownArrow", 1);
    Assert.DoesNotContain("piko", Game.Show()[37]);

    // A press while hidden only brings the piko back unlit; the black stays.
    Game.Run("mouse 414 216", "wait 0.4");
    Assert.Contains(Unlit, Game.Show()[37]);
    Game.Run("mouseup");
    Assert.Equal((row, col), Game.Black());
  }
}
