/*
 * Builds the game's visible objects through Unity: sprites made from either a base64-encoded image
 * or a solid color, and four fixed text messages. Both public CreateSprite overloads build a
 * Texture2D and hand it to the private overload, which places the object, attaches a
 * SpriteRenderer and, if asked, a BoxCollider. Each message object is made on its first ON call
 * and kept in a static field. After that it is shown or hidden by moving it between two fixed
 * positions, and it is never destroyed.
 */
using System;
using UnityEngine;



public class GO
{
  public static Color Color_bg = new Color((float)0.85, (float)0.9, (float)0.95);
  public static Color ColorClick = new Color((float)1.0, (float)0.55, (float)0.0);
  public static Color ColorDarkBlue = new Color((float)0.1, (float)0.1, (float)0.45);

  public static GameObject CreateSprite(string name, string res, Vector3 pos, Vector3 scale, bool collider)
  {
    // The 2 by 2 size is only a placeholder, because LoadImage replaces it with the decoded
    // image's size.
    Texture2D texture = new Texture2D(2, 2);
    texture.LoadImage(Convert.FromBase64String(res));

    return CreateSprite(name, texture, pos, scale, collider);
  }

  public static GameObject CreateSprite(string name, Color color, Vector3 pos, int length, int thickness, bool collider)
  {
    Texture2D texture = new Texture2D(length, thickness);

    Color[] pixels = new Color[length * thickness];
    for (int i = 0; i < pixels.Length; i++) { pixels[i] = color; }
    texture.SetPixels(pixels);
    texture.Apply();

    return CreateSprite(name, texture, pos, new Vector3(1, 1, 1), collider);
  }

  static GameObject CreateSprite(string name, Texture2D texture, Vector3 pos, Vector3 scale, bool collider)
  {
    GameObject go = new GameObject(name);
    go.transform.position = pos;
    go.transform.localScale = scale;
    // The pivot is at the centre and there are 100 pixels per unit, so a 200 by 4 pixel color bar
    // spans 2 by 0.04 world units around pos, before scale is applied.
    go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2((float)0.5, (float)0.5), 100);

    // The collider is added after the SpriteRenderer so that Unity fits the box to the sprite's
    // size.
    if (collider) { go.AddComponent<BoxCollider>(); }

    return go;
  }



  // reports: ON puts the message in view (made on its first use), OFF puts it out of view
  public static void ONrepStart()   { repStartGO = ONText(repStartGO, "repStart", "Start failed"); }
  public static void OFFrepStart()  { OFFText(repStartGO); }
  public static void ONrepUpdate()  { repUpdateGO = ONText(repUpdateGO, "repUpdate", "Update failed"); }
  public static void OFFrepUpdate() { OFFText(repUpdateGO); }
  public static void ONrepStop()    { repStopGO = ONText(repStopGO, "repStop", "Game stopped"); }
  public static void OFFrepStop()   { OFFText(repStopGO); }
  public static void ONwin()        { winGO = ONText(winGO, "win", "You win"); }
  public static void OFFwin()       { OFFText(winGO); }

  static GameObject ONText(GameObject go, string name, string text)
  {
    if (go == null)
    {
      go = new GameObject(name);
      go.AddComponent<TextMesh>().text = text;
    }

    go.transform.position = posText;

    return go;
  }

  static void OFFText(GameObject go)
  {
    // This does nothing before the first ON call. A hidden message keeps its object and its text,
    // parked at posHeapText until ONText moves it back.
    if (go != null) { go.transform.position = posHeapText; }
  }



  static Vector3 posText = new Vector3((float)0, (float)0.5, (float)-3);
  static Vector3 posHeapText = new Vector3((float)100, (float)100, (float)-3);

  static GameObject repStartGO = null;
  static GameObject repUpdateGO = null;
  static GameObject repStopGO = null;
  static GameObject winGO = null;
}
