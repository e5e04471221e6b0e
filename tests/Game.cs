using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]



// Init keeps its state in statics, as in Unity where Start runs once a run: the host starts the scene
// once for all tests, and each test begins with a new game (the refresh button).
static class Game
{
  /// <summary>
  /// Scene runs once per process; a second call would add another camera and Init.
  /// </summary>
  static bool started = false;

  public static void New()
  {
    if (!started) { Host.Scene(); started = true; }
    // A quit test leaves this true, and Wait would then run no frames.
    Host.quit = false;
    // The waits on both sides of the refresh click let an earlier button shrink end and the new
    // game settle.
    Run("wait 0.35", "mouse 366 931", "mouseup", "wait 0.35");
  }

  public static void Run(params string[] commands)
  {
    foreach (string command in commands) { Host.Command(command); }
  }

  public static string[] Show() => Host.Show().Split('\n');

  // steps of the black, one a key tapped after the 160 ms that a step takes
  public static void Step(string key, int steps)
  {
    // Each tap comes 0.16 s after the last, so each makes one step.
    for (int i = 0; i < steps; i++) { Run("wait 0.16", "press " + key, "release " + key); }
  }

  public static (int row, int col) Black()
  {
    string[] screen = Show();
    for (int i = 0; i < 37; i++)
    {
      if (screen[i].Contains('@')) { return (i, screen[i].IndexOf('@')); }
    }
    // (-1, -1) when no '@' shows, as when X covers the black.
    return (-1, -1);
  }

  // the black's start corner, its directions away from it (dr, dc), and the arrows into the field,
  // out of it, along the border and back
  public static (int row, int col, int dr, int dc, string into, string outward, string along, string back) Corner()
  {
    (int row, int col) = Black();
    // Black at (36, 19) gives dr = -1, dc = -1, into UpArrow, outward DownArrow, along LeftArrow,
    // back RightArrow.
    return (row, col, row == 0 ? 1 : -1, col == 0 ? 1 : -1, row == 0 ? "DownArrow" : "UpArrow", row == 0 ? "UpArrow" : "DownArrow",
            col == 0 ? "RightArrow" : "LeftArrow", col == 0 ? "LeftArrow" : "RightArrow");
  }

  // the reds and purples out of the black's way, far off the field
  public static void Clear()
  {
    foreach (string name in new[] { "red0", "red1", "red2", "red3", "red4", "purple0", "purple1", "purple2" })
    {
      // At (50, 50) Show's row and column fall outside the field, so they are drawn nowhere.
      GameObject.Find(name).transform.position = new Vector3(50, 50, -1);
    }
  }

  // what the commands print (OpenURL, Quit)
  public static string Printed(params string[] commands)
  {
    TextWriter stdout = Console.Out;
    StringWriter printed = new StringWriter();
    Console.SetOut(printed);
    try { Run(commands); }
    finally { Console.SetOut(stdout); }
    return printed.ToString();
  }
}
