using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]



// Init keeps its state in statics, as in Unity where Start runs once a run: the host starts the scene
// once for all tests, and each test begins with a new game (the refresh button).
static class Game
{
  static bool started = false;

  public static void New()
  {
    if (!started) { Host.Scene(); started = true; }
    Host.quit = false;
    Run("wait 0.35", "mouse 366 931", "mouseup", "wait 0.35");
  }

  public static void Run(params string[] commands)
  {
    foreach (string command in commands) { Host.Command(command); }
  }

  public static string[] Show() => Host.Show().Split('\n');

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
