// A plain stand-in for the Unity engine (a whole engine, not rebuilt here): only the members that
// src/ and host/ call, each doing its real work on positions, scales, colliders, ray hits, input and
// time. Nothing is drawn; the host reads the objects and prints the screen in text.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y) : this(x, y, 0) { }
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
  }

  public struct Color
  {
    public float r, g, b, a;

    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
  }

  public struct Rect
  {
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public struct Ray
  {
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
  }

  public struct RaycastHit
  {
    public Collider collider;
  }

  public class Object
  {
    // every object made, in the order it was made: the scene
    static readonly List<GameObject> scene = new List<GameObject>();

    internal static void Add(GameObject go) { scene.Add(go); }

    internal static IEnumerable<GameObject> All() => scene;

    public static T[] FindObjectsOfType<T>() where T : Component
    {
      List<T> found = new List<T>();
      foreach (GameObject go in scene) { found.AddRange(go.GetComponents<T>()); }
      return found.ToArray();
    }
  }

  public class GameObject : Object
  {
    public string name;
    public bool isStatic;
    public Transform transform = new Transform();
    readonly List<Component> components = new List<Component>();

    public GameObject(string name) { this.name = name; Add(this); }

    public static GameObject Find(string name)
    {
      foreach (GameObject go in All()) { if (go.name == name) { return go; } }
      return null;
    }

    public T AddComponent<T>() where T : Component, new()
    {
      T c = new T();
      c.gameObject = this;
      if (c is BoxCollider box && GetComponent<SpriteRenderer>() is SpriteRenderer sr)
      {
        box.size = new Vector3(sr.sprite.rect.width / sr.sprite.pixelsPerUnit, sr.sprite.rect.height / sr.sprite.pixelsPerUnit);
      }
      components.Add(c);
      return c;
    }

    public T GetComponent<T>() where T : Component
    {
      T[] all = GetComponents<T>();
      return all.Length > 0 ? all[0] : null;
    }

    public T[] GetComponents<T>() where T : Component => components.FindAll(c => c is T).ConvertAll(c => (T)c).ToArray();

    // calls the method of that name, private too, on every component that has it, as the engine calls Awake, Start, Update
    public void SendMessage(string methodName)
    {
      foreach (Component c in components.ToArray())
      {
        // Unlike Unity, a message that no component answers is skipped silently here, whereas
        // Unity by default logs an error when there is no receiver.
        MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        m?.Invoke(c, null);
      }
    }
  }

  public class Transform
  {
    public Vector3 position;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 eulerAngles;

    public void Rotate(float xAngle, float yAngle, float zAngle)
    {
      eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject;
  }

  public class MonoBehaviour : Component { }

  public class Collider : Component { }

  public class BoxCollider : Collider
  {
    public Vector3 size;
  }

  public class SpriteRenderer : Component
  {
    public Sprite sprite;
  }

  public class TextMesh : Component
  {
    public string text;
  }

  public class Texture2D
  {
    public int width, height;
    Color[] pixels;

    public Texture2D(int width, int height) { this.width = width; this.height = height; }

    // takes the size from the PNG's header (IHDR: width and height, big-endian, at bytes 16 and 20)
    public bool LoadImage(byte[] data)
    {
      // Only the size is read here, no pixels are decoded, and the result is always true. Unity
      // decodes PNG or JPG data and returns false when it cannot.
      width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
      height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
      return true;
    }

    public void SetPixels(Color[] colors) { pixels = colors; }

    // uploads the pixels to the graphics card in Unity; nothing is drawn here
    public void Apply() { }
  }

  public class Sprite
  {
    public Texture2D texture;
    public Rect rect;
    public Vector2 pivot;
    public float pixelsPerUnit;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
    {
      return new Sprite() { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }
  }

  public enum CameraClearFlags { SolidColor }

  public static class Screen
  {
    /// <summary>
    /// The screen is fixed at 540 by 960 here, whereas Unity reports the size of the actual window
    /// or display.
    /// </summary>
    public static int width = 540;
    public static int height = 960;
  }

  public class Camera : Component
  {
    public bool orthographic;
    public float orthographicSize = 5;
    public CameraClearFlags clearFlags;
    public Color backgroundColor;

    /// <summary>
    /// The camera is found by its object name here. Unity returns the first enabled camera tagged
    /// MainCamera, whatever its name.
    /// </summary>
    public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();

    // an orthographic camera looks along +z: a pixel becomes a ray from the camera's plane
    public Ray ScreenPointToRay(Vector3 pos)
    {
      Vector3 cam = gameObject.transform.position;
      // The orthographic flag is never read, so every camera is treated as orthographic. Unity
      // casts diverging rays from a perspective camera.
      float unit = 2 * orthographicSize / Screen.height;
      return new Ray(new Vector3(cam.x + (pos.x - Screen.width / 2f) * unit, cam.y + (pos.y - Screen.height / 2f) * unit, cam.z), new Vector3(0, 0, 1));
    }
  }

  public static class Physics
  {
    // the nearest collider whose box, scaled with its object, the ray passes through
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
      hitInfo = new RaycastHit();
      float nearest = float.MaxValue;
      foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
      {
        Transform t = box.gameObject.transform;
        // The box's rotation and its depth along z are ignored, so only its x and y extent counts.
        // Unity tests the full rotated box in 3D.
        float distance = (t.position.z - ray.origin.z) / ray.direction.z;
        Vector3 p = ray.GetPoint(distance);
        if (distance >= 0 && distance < nearest &&
            Math.Abs(p.x - t.position.x) <= Math.Abs(box.size.x * t.localScale.x) / 2 &&
            Math.Abs(p.y - t.position.y) <= Math.Abs(box.size.y * t.localScale.y) / 2)
        {
          nearest = distance;
          hitInfo.collider = box;
        }
      }
      return hitInfo.collider != null;
    }
  }

  public enum KeyCode { Backspace, Escape, Q, Question, UpArrow, DownArrow, RightArrow, LeftArrow }

  public enum TouchPhase { Began, Stationary, Ended }

  public struct Touch
  {
    public TouchPhase phase;
    public Vector2 position;
  }

  // answers what the host set for the current frame, as the player reads the devices
  public static class Input
  {
    public static Vector3 mousePosition;
    public static bool mouseDown, mouseUp;
    public static List<Touch> touches = new List<Touch>();
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

    public static int touchCount => touches.Count;

    public static Touch GetTouch(int index) => touches[index];

    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

    public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

    public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
  }

  public static class Time
  {
    public static float deltaTime;
  }

  public static class Random
  {
    static readonly System.Random rnd = new System.Random();

    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rnd.NextDouble() * (maxInclusive - minInclusive);

    public static int Range(int minInclusive, int maxExclusive) => rnd.Next(minInclusive, maxExclusive);
  }

  public static class Application
  {
    public static event Action quitting;

    public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

    public static void Quit()
    {
      Console.WriteLine("Quit");
      quitting?.Invoke();
    }
  }
}
