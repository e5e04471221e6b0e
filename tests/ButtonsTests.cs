/*
 * xUnit tests that drive the buttons through the host's commands: refresh by mouse or touch after
 * a loss, the two link buttons and their keys, the quitting keys, and the press animation of the
 * refresh button.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;



public class ButtonsTests
{
  [Theory]
  [InlineData("mouse 366 931", "mouseup")]
  [InlineData("touch 366 931", "untouch")]
  public void RefreshAfterALossGivesAFreshRunningGame(string press, string release)
  {
    Game.New();
    Game.Clear();
    (_, _, _, _, string into, string outward, string along, _) = Game.Corner();
    Game.Step(along, 3);
    Game.Step(into, 3);
    Game.Step(outward, 1);
    // Stepping back outward onto its own trail loses, putting X on the screen.
    Assert.Contains('X', string.Concat(Game.Show()));

    Game.Run("wait 0.35", press, release, "wait 0.1");
    string[] screen = Game.Show();
    Assert.DoesNotContain('X', string.Concat(screen));
    Assert.Contains('@', new[] { screen[0][0], screen[0][19], screen[36][0], screen[36][19] });
    // Rows 2 to 34 and columns 2 to 17 lie inside the two-cell border, where a fresh game has no
    // blocks.
    Assert.Equal(0, screen[2..35].Sum(line => line[2..18].Count(c => c == '#')));
    Assert.Contains("pikoUp1off", screen[37]);
    Assert.Equal("", screen[38]);

    Game.Run("wait 0.3");
    // The game runs again, so the screen keeps changing.
    Assert.NotEqual(screen, Game.Show());
  }

  [Fact]
  public void TheLinkButtonsAndTheirKeysOpenTheirAddresses()
  {
    Game.New();
    const string portal = "OpenURL https://games.example/GP/GamePortal/index.html\n";
    const string about = "OpenURL https://games.example/Pg/Index/PgF-PgFGP_XonixAbout-GP\n";

    Assert.Equal(portal + portal, Game.Printed("mouse 78 931", "mouseup", "press Backspace", "release Backspace"));
    Assert.Equal(about + about, Game.Printed("wait 0.35", "mouse 222 931", "mouseup", "press Question", "release Question"));
    // A press away from both link buttons prints nothing.
    Assert.Equal("", Game.Printed("wait 0.35", "mouse 500 940", "mouseup"));
  }

  [Theory]
  [InlineData("Escape")]
  [InlineData("Q")]
  public void EscapeAndQQuit(string key)
  {
    Game.New();
    Assert.Equal("Quit\n", Game.Printed("press " + key));
    Assert.True(Host.quit);
  }

  [Fact]
  public void AButtonShrinksWhenPressedAndIsBackAfterThreeTenthsOfASecond()
  {
    Game.New();
    Transform refr = GameObject.Find("refr").transform;

    Game.Run("mouse 366 931", "mouseup", "mouse 366 931", "mouseup");
    // A second press while shrunk keeps the scale at 1.9 / 1.3, not smaller.
    Assert.Equal(1.9f / 1.3f, refr.localScale.x, 3);

    Game.Run("wait 0.35");
    Assert.Equal(1.9f, refr.localScale.x, 3);
  }
}
