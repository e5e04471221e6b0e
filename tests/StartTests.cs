/*
 * xUnit tests of a fresh game's screen and of the reports Start and Update show when no object is
 * named Main Camera.
 */
using System;
using UnityEngine;
using Xunit;



public class StartTests
{
  [Fact]
  public void StartShowsTheBorderTheBlackOnACornerTheButtonsAndTheUnlitPiko()
  {
    Game.New();
    string[] screen = Game.Show();

    Assert.Contains('@', new[] { screen[0][0], screen[0][19], screen[36][0], screen[36][19] });
    for (int i = 0; i < 37; i++)
    {
      for (int j = 0; j < 20; j++)
      {
        bool border = i < 2 || i > 34 || j < 2 || j > 17;
        // Border cells hold blocks, the black or purples; inner cells are empty, red or purple.
        Assert.Contains(screen[i][j], border ? "#@+" : ".o+");
      }
    }
    Assert.Equal("sprites: backspace question refr ver2 ver1 ver0 pikoUp1off pikoUp2off pikoDown1off pikoDown2off " +
                 "pikoRight1off pikoRight2off pikoLeft1off pikoLeft2off panel", screen[37]);
    Assert.Equal("", screen[38]);
  }

  [Fact]
  public void WithoutAMainCameraStartAndUpdateShowTheirReports()
  {
    Game.New();
    GameObject camera = GameObject.Find("Main Camera");
    // The scene is shared by all tests, so the finally restores the name for the ones that follow.
    camera.name = "Camera";
    try
    {
      GameObject.Find("Init").SendMessage("Start");
      Assert.Contains("text: Start failed", Game.Show());

      Game.Run("mouse 270 480", "mouseup");
      Assert.Contains("text: Update failed", Game.Show());
    }
    finally { camera.name = "Main Camera"; }
  }
}
