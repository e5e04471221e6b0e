/*
 * Scene makes a camera and the Init object and sends it Awake and Start; Main then passes each
 * standard-input line to Command until input ends or quit is set. Most commands set the shared
 * Input state and run one Frame, which sends Update and then clears the one-frame flags. Show
 * draws sprites onto a 37 by 20 character grid and lists the others by name.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;



// The start: does what the Unity player does for this scene, runs frames for the commands typed
// on standard input and prints the screen in text.
public class Host
{
  /// <summary>
  /// Set by the Application.quitting handler; it ends Main's loop and Wait.
  /// </summary>
  public static bool quit = false;

  static GameObject initGO = null;

  static void Main()
  {
    Scene();

    string line;
    while (!quit && (line = Console.ReadLine()) != null) { Command(line); }
  }

  public static void Scene()
  {
    new GameObject("Main Camera").AddComponent<Camera>();

    initGO = new GameObject("Init");
    initGO.AddComponent<Init>();

    Application.quitting += () => { quit = true; };

    initGO.SendMessage("Awake");
    initGO.SendMessage("Start");
  }

  public static void Frame()
  {
    // Each frame takes at least 20 ms of real time with a fixed 0.02 s delta, so wait 0.35 runs at
    // most about 17 frames.
    Thread.Sleep(20);
    Time.deltaTime = (float)0.02;
    initGO.SendMessage("Update");

    // Only the one Update sees a press or release before these are cleared.
    Input.keysDown.Clear();
    Input.keysUp.Clear();
    Input.mouseDown = false;
    Input.mouseUp = false;

    // A touch reads Began for one frame, then Stationary; Ended is seen once and then removed.
    if (Input.touchCount > 0)
    {
      Touch touch = Input.touches[0];
      if (touch.phase == TouchPhase.Ended) { Input.touches.Clear(); }
      else { touch.phase = TouchPhase.Stationary; Input.touches[0] = touch; }
    }
  }

  public static void Command(string line)
  {
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) { return; }

    switch (w[0])
    {
      case "press": Input.keysDown.Add(Enum.Parse<KeyCode>(w[1])); Frame(); break;
      case "release": Input.keysUp.Add(Enum.Parse<KeyCode>(w[1])); Frame(); break;
      case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2])); Input.mouseDown = true; Frame(); break;
      case "mouseup": Input.mouseUp = true; Frame(); break;
      case "touch": Input.touches.Add(new Touch() { phase = TouchPhase.Began, position = new Vector2(float.Parse(w[1]), float.Parse(w[2])) }); Frame(); break;
      case "untouch": if (Input.touchCount > 0) { Input.touches[0] = new Touch() { phase = TouchPhase.Ended, position = Input.touches[0].position }; } Frame(); break;
      case "wait": Wait(w.Length > 1 ? double.Parse(w[1]) : 1); break;
      case "show": Console.Write(Show()); break;
    }
  }

  public static void Wait(double seconds)
  {
    Stopwatch sw = Stopwatch.StartNew();
    while (!quit && sw.Elapsed.TotalSeconds < seconds) { Frame(); }
  }

  // the field's cells from the top row down, then the other sprites and the messages in the camera's view
  public static string Show()
  {
    char[,] cells = new char[37, 20];
    for (int i = 0; i < 37; i++) { for (int j = 0; j < 20; j++) { cells[i, j] = '.'; } }

    Camera camera = UnityEngine.Object.FindObjectsOfType<Camera>()[0];
    Ray min = camera.ScreenPointToRay(new Vector3(0, 0));
    Ray max = camera.ScreenPointToRay(new Vector3(Screen.width, Screen.height));
    StringBuilder sprites = new StringBuilder("sprites:");
    StringBuilder text = new StringBuilder();

    foreach (SpriteRenderer sr in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
    {
      GameObject go = sr.gameObject;
      Vector3 pos = go.transform.position;
      // Sprites with other names get no cell and are only listed by name when in view.
      char c = go.name == "black_red" ? 'X' : go.name == "black" ? '@' : go.name.StartsWith("red") ? 'o' : go.name.StartsWith("purple") ? '+' : go.name.StartsWith("block") ? '#' : ' ';
      // Cells are a quarter unit wide: x -2.375, y 4.2 is row 0, column 0; x 2.375, y -4.8 is row
      // 36, column 19.
      int i = (int)Math.Round((4.2 - pos.y) / 0.25);
      int j = (int)Math.Round((pos.x + 2.375) / 0.25);

      if (c == ' ')
      {
        if (InView(pos, min, max)) { sprites.Append(' ').Append(go.name); }
      }
      else if (i >= 0 && i < 37 && j >= 0 && j < 20 && "X@o+#.".IndexOf(c) < "X@o+#.".IndexOf(cells[i, j]))
      {
        // The earliest character of X@o+# wins a cell, so X covers the black; positions off the
        // grid are dropped.
        cells[i, j] = c;
      }
    }

    foreach (TextMesh tm in UnityEngine.Object.FindObjectsOfType<TextMesh>())
    {
      if (InView(tm.gameObject.transform.position, min, max)) { text.Append("text: ").Append(tm.text).Append('\n'); }
    }

    StringBuilder screen = new StringBuilder();
    for (int i = 0; i < 37; i++)
    {
      for (int j = 0; j < 20; j++) { screen.Append(cells[i, j]); }
      screen.Append('\n');
    }

    // The sprites line follows the 37 grid lines, then one text: line for each visible TextMesh.
    return screen.Append(sprites).Append('\n').Append(text).ToString();
  }

  static bool InView(Vector3 pos, Ray min, Ray max)
  {
    // Only x and y are compared with the origins of the rays through the screen's corners.
    return pos.x >= min.origin.x && pos.x <= max.origin.x && pos.y >= min.origin.y && pos.y <= max.origin.y;
  }
}
