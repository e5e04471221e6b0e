/*
 * Runs a grid game on a 20 by 37 cell field. A black piece steps one cell at a time under arrow
 * keys or an on-screen four-arrow pad, leaving a trail of blocks, while five reds bounce off
 * blocks and three purples move only where blocks lie. Start builds every sprite once; Update
 * reads input each frame, then calls MoveBlack, MoveReds, MovePurples and CheckAloneRed in that
 * order. All state is in static fields, the stop flag freezes every mover, and Refr resets
 * everything for a new round. A round is lost on a trail or purple contact and won when all five
 * reds are marked alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class Init : MonoBehaviour
{
  /// <summary>
  /// Camera position applied by InitCamera, at x 0, y 0 with the field laid out around the origin.
  /// </summary>
  static Vector3 beginCamera = new Vector3(0, 0, -10);

  private void Awake()
  {
  }

  void Start()
  {
    // Any exception during setup, including the one InitCamera throws when no camera is found,
    // skips the rest of the creation and is handed to GO.ONrepStart.
    try
    {
      // Runs first, so a missing camera aborts before any sprite is created.
      InitCamera();

      // OnClick routes presses by these exact names ("backspace", "question", "refr"), so renaming
      // them breaks the buttons.
      GO.CreateSprite("backspace", Res.backspace, new Vector3((float)-2.0, (float)4.7, (float)-1), new Vector3((float)1.9, (float)1.9, (float)1), true);
      GO.CreateSprite("question", Res.question, new Vector3((float)-0.5, (float)4.7, (float)-1), new Vector3((float)1.9, (float)1.9, (float)1), true);
      GO.CreateSprite("refr", Res.refr, new Vector3((float)1, (float)4.7, (float)-1), new Vector3((float)1.9, (float)1.9, (float)1), true);
      GO.CreateSprite("ver2", Res.c2, new Vector3((float)1.7, (float)4.7, (float)0), new Vector3((float)0.9, (float)0.9, (float)0), false);
      GO.CreateSprite("ver1", Res.point, new Vector3((float)1.78, (float)4.7, (float)0), new Vector3((float)0.9, (float)0.9, (float)0), false);
      GO.CreateSprite("ver0", Res.c5, new Vector3((float)1.86, (float)4.7, (float)0), new Vector3((float)0.9, (float)0.9, (float)0), false);

      // The pad's line sprites must exist before ONPiko moves them.
      CreatePiko();
      ONPiko();

      // Panel at zPanel 2, the furthest back of the layers used here: blocks 1, black 0, reds and
      // purples -1, pad -2.
      GO.CreateSprite("panel", Res.panel, new Vector3((float)0, (float)-0.3, zPanel), new Vector3((float)2.73, (float)3.03, (float)1), false);
      // Fills LstPosPanel with the cell centres that MoveBlack snaps to and CreateMap indexes.
      CreateLstPosPanel();

      // Each red is created parked at (100, 10) with t "0", which makes the first MoveReds call
      // give it a random velocity and move it to red_startpos.
      Cred0 = new ACL();
      Cred0.t = "0";
      Cred0.k = GO.CreateSprite("red0", Res.red, new Vector3((float)100, (float)10, zRed), new Vector3((float)2, (float)2, (float)0), false);
      Cred1 = new ACL();
      Cred1.t = "0";
      Cred1.k = GO.CreateSprite("red1", Res.red, new Vector3((float)100, (float)10, zRed), new Vector3((float)2, (float)2, (float)0), false);
      Cred2 = new ACL();
      Cred2.t = "0";
      Cred2.k = GO.CreateSprite("red2", Res.red, new Vector3((float)100, (float)10, zRed), new Vector3((float)2, (float)2, (float)0), false);
      Cred3 = new ACL();
      Cred3.t = "0";
      Cred3.k = GO.CreateSprite("red3", Res.red, new Vector3((float)100, (float)10, zRed), new Vector3((float)2, (float)2, (float)0), false);
      Cred4 = new ACL();
      Cred4.t = "0";
      Cred4.k = GO.CreateSprite("red4", Res.red, new Vector3((float)100, (float)10, zRed), new Vector3((float)2, (float)2, (float)0), false);

      // The black piece starts on one of the four corner cells; black_red stays parked off the
      // field until SetBlack_red moves it over the black piece.
      blackGO = GO.CreateSprite("black", Res.black, GetBlackStartpos(), s, false);
      black_redGO = GO.CreateSprite("black_red", Res.black_red, new Vector3((float)100, (float)10, zBlack - (float)0.1), s, false);

      // Purples follow the same t "0" start-up path as reds, but in MovePurples.
      Cpurple0 = new ACL();
      Cpurple0.text = "purple0";
      Cpurple0.t = "0";
      Cpurple0.k = GO.CreateSprite("purple0", Res.purple, new Vector3((float)100, (float)10, zPurple), new Vector3((float)1.8, (float)1.8, (float)0), false);
      Cpurple1 = new ACL();
      Cpurple1.text = "purple1";
      Cpurple1.t = "0";
      Cpurple1.k = GO.CreateSprite("purple1", Res.purple, new Vector3((float)100, (float)10, zPurple), new Vector3((float)1.8, (float)1.8, (float)0), false);
      Cpurple2 = new ACL();
      Cpurple2.text = "purple2";
      Cpurple2.t = "0";
      Cpurple2.k = GO.CreateSprite("purple2", Res.purple, new Vector3((float)100, (float)10, zPurple), new Vector3((float)1.8, (float)1.8, (float)0), false);

      // Lays the two-cell-thick border of blocks that bounds the field, drawn from the block pool.
      CreateLstBlock();

      stop = false;
    }

    catch
    {
      GO.ONrepStart();
    }
  } // Start()



  void Update()
  {
    try
    {
      // CClick is the pressed-button effect from OnClickSetScale: n counts down the seconds left
      // and l holds the scale to restore. At 60 frames per second the 0.3 s allowance lasts about
      // 18 frames.
      if (CClick is not null)
      {
        float fl = (float)CClick.n;
        fl -= Time.deltaTime;

        if (fl > 0)
        {
          CClick.n = fl;
        }
        else
        {
          (CClick.k as GameObject).transform.localScale = (Vector3)CClick.l;
          // Clearing it re-enables the buttons, since OnClick ignores presses while CClick is set.
          CClick = null;
        }
      }

      // Touch input takes priority; the mouse branches below only run on frames with no touches.
      if (Input.touchCount > 0)
      {
        Touch touch = Input.GetTouch(0);

        if (touch.phase == TouchPhase.Began)
        {
          // GetPoint(10) takes the point 10 units along the camera ray; only its x and y are used
          // in the field tests.
          Vector3 posBegin = Camera.main.ScreenPointToRay(Input.GetTouch(0).position).GetPoint(10);

          // Taps inside the field rectangle steer through the pad; if a keyboard arrow has hidden
          // the pad, the first tap only brings it back and does not steer.
          if (posBegin.x > minXPanel && posBegin.x < maxXPanel && posBegin.y > minYPanel && posBegin.y < maxYPanel)
          {
            if (fONPiko) { ScanPiko(posBegin); }
            else         { ONPiko(); }
          }

          RaycastHit hit;

          // Separate from the field test: the buttons sit at y 4.7, above maxYPanel 4.25, so they
          // only reach OnClick through this raycast.
          if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit))
          {
            OnClick(hit.collider.gameObject);
          }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
          // Lifting the finger stops the black piece and redraws all four pad arrows in their off
          // look.
          fUp = false;
          fDown = false;
          fRight = false;
          fLeft = false;

          OFFUpPiko();
          OFFDownPiko();
          OFFRightPiko();
          OFFLeftPiko();
        }
      }
      else if (Input.GetMouseButtonDown(0))
      {
        // Same handling as a touch that has just begun, for mouse play.
        Vector3 posBegin = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10);

        if (posBegin.x > minXPanel && posBegin.x < maxXPanel && posBegin.y > minYPanel && posBegin.y < maxYPanel)
        {
          if (fONPiko) { ScanPiko(posBegin); }
          else         { ONPiko(); }
        }

        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
          OnClick(hit.collider.gameObject);
        }
      }
      else if (Input.GetMouseButtonUp(0))
      {
        fUp = false;
        fDown = false;
        fRight = false;
        fLeft = false;

        OFFUpPiko();
        OFFDownPiko();
        OFFRightPiko();
        OFFLeftPiko();
      }



      // One key-down action per frame: with this else-if chain, only the first key in this order
      // is honoured when several go down together.
      if (Input.GetKeyDown(KeyCode.Escape)) { Escape(); }
      else if (Input.GetKeyDown(KeyCode.Q))      { Quit(); }
      else if (Input.GetKeyDown(KeyCode.Backspace))     { Backspace(); }
      else if (Input.GetKeyDown(KeyCode.Question))   { Question(); }

      else if (Input.GetKeyDown(KeyCode.RightArrow)) { OFFPiko(); fRight = true; }
      else if (Input.GetKeyDown(KeyCode.LeftArrow))  { OFFPiko(); fLeft = true; }
      else if (Input.GetKeyDown(KeyCode.UpArrow))    { OFFPiko(); fUp = true; }
      else if (Input.GetKeyDown(KeyCode.DownArrow))  { OFFPiko(); fDown = true; }

      // Likewise only the first matching release in this order clears its flag on a given frame.
      if (Input.GetKeyUp(KeyCode.RightArrow))        { fRight = false; }
      else if (Input.GetKeyUp(KeyCode.LeftArrow))    { fLeft = false; }
      else if (Input.GetKeyUp(KeyCode.UpArrow))      { fUp = false; }
      else if (Input.GetKeyUp(KeyCode.DownArrow))    { fDown = false; }



      // Order matters: the black moves and extends its trail before reds test against that trail,
      // purples then test against the black's new position, and the isolation check reads
      // everyone's final positions.
      MoveBlack();
      MoveReds();
      MovePurples();
      CheckAloneRed();

    }
    catch
    {
      // Only the first Update failure is reported; fErrorUpdate stays true, so later failures are
      // swallowed while frames keep running.
      if (fErrorUpdate == false)
      {
        GO.ONrepUpdate();
        fErrorUpdate = true;
      }
    }
  } // Update()



  /// <summary>
  /// Dispatches by GameObject name; a press is ignored while the previous press's shrink effect is
  /// still running, which acts as a 0.3 second debounce.
  /// </summary>
  static void OnClick(GameObject goClick)
  {
    if (goClick.name == "backspace")
    {
      if (CClick is null)
      {
        OnClickSetScale(goClick);
        Backspace();
      }
    }
    else if (goClick.name == "question")
    {
      if (CClick is null)
      {
        OnClickSetScale(goClick);
        Question();
      }
    }
    else if (goClick.name == "refr")
    {
      if (CClick is null)
      {
        OnClickSetScale(goClick);
        Refr();
      }
    }
  }

  /// <summary>
  /// Shrinks the button to 1/1.3 of its width and height (1.9 becomes about 1.46) and stores what
  /// Update needs to undo it after 0.3 seconds.
  /// </summary>
  static void OnClickSetScale(GameObject goClick)
  {
    Vector3 s = goClick.transform.localScale;
    goClick.transform.localScale = new Vector3(s.x / 1.3f, s.y / 1.3f, s.y);

    CClick = new ACL();
    CClick.k = goClick;
    CClick.n = (float)0.3;
    CClick.l = s;
  }



  static void CreatePiko()
  {
    CreateUpPiko();
    CreateDownPiko();
    CreateRightPiko();
    CreateLeftPiko();
  }

  /// <summary>
  /// Shows the pad with every arrow in its off look; the early return makes repeat calls do
  /// nothing, which is why Refr calls OFFPiko first.
  /// </summary>
  static void ONPiko()
  {
    if (fONPiko == true) { return; }

    OFFUpPiko();
    OFFDownPiko();
    OFFRightPiko();
    OFFLeftPiko();

    fONPiko = true;
  }

  /// <summary>
  /// Hides the pad by parking all 16 line sprites at posHeapPiko; keyboard arrows call this before
  /// setting a direction flag.
  /// </summary>
  static void OFFPiko()
  {
    if (fONPiko == false) { return; }

    pikoUp1onGO.transform.position = posHeapPiko;
    pikoUp2onGO.transform.position = posHeapPiko;
    pikoUp1offGO.transform.position = posHeapPiko;
    pikoUp2offGO.transform.position = posHeapPiko;
    pikoDown1onGO.transform.position = posHeapPiko;
    pikoDown2onGO.transform.position = posHeapPiko;
    pikoDown1offGO.transform.position = posHeapPiko;
    pikoDown2offGO.transform.position = posHeapPiko;
    pikoRight1onGO.transform.position = posHeapPiko;
    pikoRight2onGO.transform.position = posHeapPiko;
    pikoRight1offGO.transform.position = posHeapPiko;
    pikoRight2offGO.transform.position = posHeapPiko;
    pikoLeft1onGO.transform.position = posHeapPiko;
    pikoLeft2onGO.transform.position = posHeapPiko;
    pikoLeft1offGO.transform.position = posHeapPiko;
    pikoLeft2offGO.transform.position = posHeapPiko;

    fONPiko = false;
  }

  /// <summary>
  /// Maps a field point to one of four hit boxes around the pad centre (xPiko, yPiko) = (0, -2.75).
  /// For example, a tap at (0.2, -1.5) lies within x -0.75..0.75 and y -2.0..-0.5, so it selects
  /// up. Points in the central square or outside every box change nothing.
  /// </summary>
  static void ScanPiko(Vector3 posScan)
  {
    // Up box: x within 0.75 of the centre, y from 0.75 to 2.25 above it. Exactly one flag is set
    // and only that arrow takes its on look.
    if (posScan.x > xPiko - (float)0.75 && posScan.x < xPiko + (float)0.75 && posScan.y > yPiko + (float)0.75 && posScan.y < yPiko + (float)2.25)
    {
      fUp = true;
      fDown = false;
      fRight = false;
      fLeft = false;

      ONUpPiko();
      OFFDownPiko();
      OFFRightPiko();
      OFFLeftPiko();
    }
    else if (posScan.x > xPiko - (float)0.75 && posScan.x < xPiko + (float)0.75 && posScan.y > yPiko - (float)2.25 && posScan.y < yPiko - (float)0.75)
    {
      fUp = false;
      fDown = true;
      fRight = false;
      fLeft = false;

      OFFUpPiko();
      ONDownPiko();
      OFFRightPiko();
      OFFLeftPiko();
    }
    else if (posScan.x > xPiko - (float)2.25 && posScan.x < xPiko - (float)0.75 && posScan.y > yPiko - (float)1.5 && posScan.y < yPiko + (float)1.5)
    {
      // The left and right boxes span 1.5 either side of the centre in y, taller than the up and
      // down boxes are wide.
      fUp = false;
      fDown = false;
      fRight = false;
      fLeft = true;

      OFFUpPiko();
      OFFDownPiko();
      OFFRightPiko();
      ONLeftPiko();
    }
    else if (posScan.x < xPiko + (float)2.25 && posScan.x > xPiko + (float)0.75 && posScan.y > yPiko - (float)1.5 && posScan.y < yPiko + (float)1.5)
    {
      fUp = false;
      fDown = false;
      fRight = true;
      fLeft = false;

      OFFUpPiko();
      OFFDownPiko();
      ONRightPiko();
      OFFLeftPiko();
    }
  }



  /// <summary>
  /// Each arrow is a chevron of two lines rotated by plus and minus 45 degrees about z, placed
  /// 0.375 either side of the arrow's axis and 1.125 from the centre; the on pair starts parked and
  /// the off pair starts shown.
  /// </summary>
  static void CreateUpPiko()
  {
    pikoUp1onGO = GO.CreateSprite("pikoUp1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoUp1onGO.transform.Rotate(0, 0, 45);
    pikoUp2onGO = GO.CreateSprite("pikoUp2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoUp2onGO.transform.Rotate(0, 0, -45);
    pikoUp1offGO = GO.CreateSprite("pikoUp1off", GO.ColorDarkBlue, new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko), lLinePiko, tLinePiko, false);
    pikoUp1offGO.transform.Rotate(0, 0, 45);
    pikoUp2offGO = GO.CreateSprite("pikoUp2off", GO.ColorDarkBlue, new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko), lLinePiko, tLinePiko, false);
    pikoUp2offGO.transform.Rotate(0, 0, -45);
  }

  /// <summary>
  /// Swaps the pairs: off lines go to posHeapPiko and on lines take the chevron spots, so only one
  /// colour shows per arrow.
  /// </summary>
  static void ONUpPiko()
  {
    pikoUp1offGO.transform.position = posHeapPiko;
    pikoUp2offGO.transform.position = posHeapPiko;
    pikoUp1onGO.transform.position = new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko);
    pikoUp2onGO.transform.position = new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko);
  }

  /// <summary>
  /// Inverse of ONUpPiko.
  /// </summary>
  static void OFFUpPiko()
  {
    pikoUp1onGO.transform.position = posHeapPiko;
    pikoUp2onGO.transform.position = posHeapPiko;
    pikoUp1offGO.transform.position = new Vector3(xPiko - 0.375f, yPiko + 1.125f, zPiko);
    pikoUp2offGO.transform.position = new Vector3(xPiko + 0.375f, yPiko + 1.125f, zPiko);
  }



  /// <summary>
  /// Up layout mirrored below the centre, with the rotations reversed so the chevron points down.
  /// </summary>
  static void CreateDownPiko()
  {
    pikoDown1onGO = GO.CreateSprite("pikoDown1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoDown1onGO.transform.Rotate(0, 0, -45);
    pikoDown2onGO = GO.CreateSprite("pikoDown2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoDown2onGO.transform.Rotate(0, 0, 45);
    pikoDown1offGO = GO.CreateSprite("pikoDown1off", GO.ColorDarkBlue, new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko), lLinePiko, tLinePiko, false);
    pikoDown1offGO.transform.Rotate(0, 0, -45);
    pikoDown2offGO = GO.CreateSprite("pikoDown2off", GO.ColorDarkBlue, new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko), lLinePiko, tLinePiko, false);
    pikoDown2offGO.transform.Rotate(0, 0, 45);
  }

  static void ONDownPiko()
  {
    pikoDown1offGO.transform.position = posHeapPiko;
    pikoDown2offGO.transform.position = posHeapPiko;
    pikoDown1onGO.transform.position = new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko);
    pikoDown2onGO.transform.position = new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko);
  }

  static void OFFDownPiko()
  {
    pikoDown1onGO.transform.position = posHeapPiko;
    pikoDown2onGO.transform.position = posHeapPiko;
    pikoDown1offGO.transform.position = new Vector3(xPiko - 0.375f, yPiko - 1.125f, zPiko);
    pikoDown2offGO.transform.position = new Vector3(xPiko + 0.375f, yPiko - 1.125f, zPiko);
  }



  static void CreateRightPiko()
  {
    pikoRight1onGO = GO.CreateSprite("pikoRight1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoRight1onGO.transform.Rotate(0, 0, -45);
    pikoRight2onGO = GO.CreateSprite("pikoRight2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoRight2onGO.transform.Rotate(0, 0, 45);
    pikoRight1offGO = GO.CreateSprite("pikoRight1off", GO.ColorDarkBlue, new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko), lLinePiko, tLinePiko, false);
    pikoRight1offGO.transform.Rotate(0, 0, -45);
    pikoRight2offGO = GO.CreateSprite("pikoRight2off", GO.ColorDarkBlue, new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko), lLinePiko, tLinePiko, false);
    pikoRight2offGO.transform.Rotate(0, 0, 45);
  }

  static void ONRightPiko()
  {
    pikoRight1offGO.transform.position = posHeapPiko;
    pikoRight2offGO.transform.position = posHeapPiko;
    pikoRight1onGO.transform.position = new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko);
    pikoRight2onGO.transform.position = new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko);
  }

  static void OFFRightPiko()
  {
    pikoRight1onGO.transform.position = posHeapPiko;
    pikoRight2onGO.transform.position = posHeapPiko;
    pikoRight1offGO.transform.position = new Vector3(xPiko + 1.125f, yPiko + 0.375f, zPiko);
    pikoRight2offGO.transform.position = new Vector3(xPiko + 1.125f, yPiko - 0.375f, zPiko);
  }



  /// <summary>
  /// Right layout mirrored to the left of the centre.
  /// </summary>
  static void CreateLeftPiko()
  {
    pikoLeft1onGO = GO.CreateSprite("pikoLeft1on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoLeft1onGO.transform.Rotate(0, 0, 45);
    pikoLeft2onGO = GO.CreateSprite("pikoLeft2on", GO.ColorClick, posHeapPiko, lLinePiko, tLinePiko, false);
    pikoLeft2onGO.transform.Rotate(0, 0, -45);
    pikoLeft1offGO = GO.CreateSprite("pikoLeft1off", GO.ColorDarkBlue, new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko), lLinePiko, tLinePiko, false);
    pikoLeft1offGO.transform.Rotate(0, 0, 45);
    pikoLeft2offGO = GO.CreateSprite("pikoLeft2off", GO.ColorDarkBlue, new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko), lLinePiko, tLinePiko, false);
    pikoLeft2offGO.transform.Rotate(0, 0, -45);
  }

  static void ONLeftPiko()
  {
    pikoLeft1offGO.transform.position = posHeapPiko;
    pikoLeft2offGO.transform.position = posHeapPiko;
    pikoLeft1onGO.transform.position = new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko);
    pikoLeft2onGO.transform.position = new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko);
  }

  static void OFFLeftPiko()
  {
    pikoLeft1onGO.transform.position = posHeapPiko;
    pikoLeft2onGO.transform.position = posHeapPiko;
    pikoLeft1offGO.transform.position = new Vector3(xPiko - 1.125f, yPiko + 0.375f, zPiko);
    pikoLeft2offGO.transform.position = new Vector3(xPiko - 1.125f, yPiko - 0.375f, zPiko);
  }



  /// <summary>
  /// Steps the black piece one cell (d = 0.25) per Black_speed_ms while a direction flag is set,
  /// then extends or closes the trail through AddBlock.
  /// </summary>
  static void MoveBlack()
  {
    if (stop == true) { return; }

    if (fRight ||
        fLeft ||
        fUp ||
        fDown)
    {
      // CClickArrow.l holds the time of the last step; at 160 ms the piece makes at most about six
      // steps a second, whatever the frame rate.
      DateTime dt = (DateTime)CClickArrow.l;
      if (dt.AddMilliseconds(Black_speed_ms) > DateTime.Now) { return; }
      CClickArrow.l = DateTime.Now;

      Vector3 posBlack = blackGO.transform.position;

      // When several flags are set, right wins over left, then up, then down.
      if (fRight)      { posBlack.x += d; }
      else if (fLeft)  { posBlack.x -= d; }
      else if (fUp)    { posBlack.y += d; }
      else if (fDown)  { posBlack.y -= d; }

      // The step only applies inside a rectangle that reaches just past the outer cell centres (x
      // ±2.375, y 4.2 and -4.8); a step beyond it is dropped, though the timer still restarts.
      if (posBlack.x > (float)-2.475 && posBlack.x < (float)2.475 &&
          posBlack.y > (float)-4.95 && posBlack.y < (float)4.35)
      {
        foreach (Vector2 posPanel in LstPosPanel)
        {
          // Snaps to the cell centre within half a cell, which absorbs any float drift from
          // repeated 0.25 additions.
          if (posBlack.x > posPanel.x - d_2 && posBlack.x < posPanel.x + d_2 && posBlack.y > posPanel.y - d_2 && posBlack.y < posPanel.y + d_2)
          {
            blackGO.transform.position = new Vector3(posPanel.x, posPanel.y, zBlack);
            break;
          }
        }

        // posBlack is the unsnapped target, close enough to the centre for AddBlock's half-cell
        // tests. False means the black stepped onto its own open trail, which ends play.
        if (AddBlock(posBlack) == false)
        {
          SetBlack_red();

          stop = true;

          return;
        }
      }
    }
  } // MoveBlack()

  /// <summary>
  /// Returns false if the new cell is on the open trail. If it holds an existing block, returns
  /// true and clears the trail, whose blocks stay in CLstBlock as permanent ones. Otherwise it
  /// takes a pooled block for the cell and records it in both lists.
  /// </summary>
  static bool AddBlock(Vector3 posBlack)
  {
    // The trail is checked first because every trail block is also in CLstBlock and would
    // otherwise be taken for a closing block.
    foreach (ACL block in CLstBlockTemp.LstC)
    {
      Vector3 posTemp = (block.k as GameObject).transform.position;

      if (posBlack.x < posTemp.x + d_2 &&
          posBlack.x > posTemp.x - d_2 &&
          posBlack.y < posTemp.y + d_2 &&
          posBlack.y > posTemp.y - d_2)
      {
        return false;
      }
    }

    foreach (ACL block in CLstBlock.LstC)
    {
      Vector3 posEnd = (block.k as GameObject).transform.position;

      if (posBlack.x < posEnd.x + d_2 &&
          posBlack.x > posEnd.x - d_2 &&
          posBlack.y < posEnd.y + d_2 &&
          posBlack.y > posEnd.y - d_2)
      {
        // While the black walks along blocks this runs on every step, keeping the trail empty.
        CLstBlockTemp.LstC.Clear();

        return true;
      }
    }



    // addblock
    ACL CBlock = FromHeapBlock(new Vector3(posBlack.x, posBlack.y, zBlock));

    // The same record goes into both lists, so later clearing CLstBlockTemp leaves the block in
    // play.
    CLstBlock.C = CBlock;
    CLstBlockTemp.C = CBlock;



    return true;
  }



  /// <summary>
  /// A red with t "0" is restarted: t becomes "1", n and l get random speeds from 1.02 to 1.48 with
  /// fixed signs per red, and it jumps to red_startpos (0, 0). Signs are red0 (+,+), red1 (-,-),
  /// red2 (-,+), red3 and red4 (+,-), so the reds leave the centre in four diagonal directions.
  /// </summary>
  static void MoveReds()
  {
    if (stop == true) { return; }

    // Cred0
    if (Cred0.t == "0")
    {
      Cred0.t = "1";

      Cred0.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cred0.l = UnityEngine.Random.Range((float)1.02, (float)1.48);
      (Cred0.k as GameObject).transform.position = red_startpos;
    }
    MoveRed(Cred0);

    // Cred1
    if (Cred1.t == "0")
    {
      Cred1.t = "1";

      Cred1.n = -UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cred1.l = -UnityEngine.Random.Range((float)1.02, (float)1.48);
      (Cred1.k as GameObject).transform.position = red_startpos;
    }
    MoveRed(Cred1);

    // Cred2
    if (Cred2.t == "0")
    {
      Cred2.t = "1";

      Cred2.n = -UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cred2.l = UnityEngine.Random.Range((float)1.02, (float)1.48);
      (Cred2.k as GameObject).transform.position = red_startpos;
    }
    MoveRed(Cred2);

    // Cred3
    if (Cred3.t == "0")
    {
      Cred3.t = "1";

      Cred3.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cred3.l = -UnityEngine.Random.Range((float)1.02, (float)1.48);
      (Cred3.k as GameObject).transform.position = red_startpos;
    }
    MoveRed(Cred3);

    // Cred4
    if (Cred4.t == "0")
    {
      Cred4.t = "1";

      Cred4.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cred4.l = -UnityEngine.Random.Range((float)1.02, (float)1.48);
      (Cred4.k as GameObject).transform.position = red_startpos;
    }
    MoveRed(Cred4);
  }

  /// <summary>
  /// Advances one red by its velocity scaled by frame time and red_speed and reflects it off placed
  /// blocks; touching the open trail ends play.
  /// </summary>
  static void MoveRed(ACL Cred)
  {
    GameObject goRed = Cred.k as GameObject;
    Vector3 pos = goRed.transform.position;

    // The trail test accepts a full cell (0.25) in x and y around the current position, wider than
    // the 0.21 box used for block bounces.
    if (CheckBlockTemp(pos) == true)
    {
      SetBlack_red();

      stop = true;

      return;
    }

    // At 60 fps (deltaTime about 0.0167), red_speed 1.0 and n = 1.2, the red moves about 0.02 in x
    // per frame, crossing a cell in roughly 12 frames.
    float u = Time.deltaTime * red_speed;
    pos.x = pos.x + u * (float)Cred.n;
    pos.y = pos.y + u * (float)Cred.l;

    foreach (ACL block in CLstBlock.LstC)
    {
      Vector3 posBlock = (block.k as GameObject).transform.position;

      // Collision uses the proposed position against a 0.21 half-size box. On a hit the red is not
      // moved this frame; only its velocity changes, and only the first matching block is handled.
      if (pos.x > posBlock.x - (float)0.21 && pos.x < posBlock.x + (float)0.21 && pos.y > posBlock.y - (float)0.21 && pos.y < posBlock.y + (float)0.21)
      {
        // The gaps are taken between absolute coordinates, and the larger one picks the axis to
        // reflect. For a red at (1.05, 0.1) and a block at (1.2, 0.2), deltax 0.15 > deltay 0.1,
        // so n (the x speed) flips.
        float deltax = System.Math.Abs(System.Math.Abs(pos.x) - System.Math.Abs(posBlock.x));
        float deltay = System.Math.Abs(System.Math.Abs(pos.y) - System.Math.Abs(posBlock.y));

        // LstC[0] keeps one bounce record: where the last bounce happened and, in t, which axis to
        // flip next if the red is still stuck there.
        if (Cred.LstC.Count == 0)
        {
          if (deltax > deltay) { Cred.n = -(float)Cred.n; } else { Cred.l = -(float)Cred.l; }

          Cred.C = new ACL()
          {
            t = "n",
            n = goRed.transform.position.x,
            l = goRed.transform.position.y
          };
        }
        else
        {
          // Still at the recorded spot (to two decimals) means the last reflection did not free
          // the red. The flip then alternates axis: record "n" flips x and stores "l", record "l"
          // flips y and stores "n". Each stuck frame tries another sign combination.
          if ((float)Math.Round((float)Cred.LstC[0].n, 2) == (float)Math.Round(goRed.transform.position.x, 2) &&
              (float)Math.Round((float)Cred.LstC[0].l, 2) == (float)Math.Round(goRed.transform.position.y, 2))
          {
            if ((string)Cred.LstC[0].t == "n")
            {
              Cred.n = -(float)Cred.n;
              Cred.l = +(float)Cred.l;

              Cred.LstC[0] = new ACL() { t = "l", n = goRed.transform.position.x, l = goRed.transform.position.y };
            }
            else
            {
              Cred.n = +(float)Cred.n;
              Cred.l = -(float)Cred.l;

              Cred.LstC[0] = new ACL() { t = "n", n = goRed.transform.position.x, l = goRed.transform.position.y };
            }
          }
          else
          {
            // A bounce at a new spot reflects normally and restarts the alternation at "n".
            if (deltax > deltay) { Cred.n = -(float)Cred.n; } else { Cred.l = -(float)Cred.l; }

            Cred.LstC[0] = new ACL() { t = "n", n = goRed.transform.position.x, l = goRed.transform.position.y };
          }
        }

        return;
      }
    }

    // Reached only when no block was hit.
    goRed.transform.position = pos;
  } // MoveRed()

  /// <summary>
  /// True on the first trail block within 0.25 in both axes; an empty trail always gives false.
  /// </summary>
  static bool CheckBlockTemp(Vector3 posRed)
  {
    foreach (ACL blockTemp in CLstBlockTemp.LstC)
    {
      Vector3 posBlock = (blockTemp.k as GameObject).transform.position;

      if (posRed.x > posBlock.x - d && posRed.x < posBlock.x + d &&
          posRed.y > posBlock.y - d && posRed.y < posBlock.y + d)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Every 4 seconds, finds reds that no other red can reach through empty cells and marks them
  /// "alone" on their own record. red_speed rises with the number already marked, and five marked
  /// ends play through GO.ONwin.
  /// </summary>
  static void CheckAloneRed()
  {
    if (stop == true) { return; }

    // Throttled by dtCheckAlone, which is reset each time the check runs.
    TimeSpan tsCheckAlone = DateTime.Now - dtCheckAlone;
    if (tsCheckAlone.Seconds < 4) { return; }
    dtCheckAlone = DateTime.Now;

    int cntAlone = 0;

    ACL map = CreateMap();

    for (int i = 0; i < map.LstC.Count; i++)
    {
      // Map cells follow LstPosPanel order, row by row, so index i has horizontal neighbours i ± 1
      // and vertical neighbours i ± widthPanel (20).
      if ((string)map.LstC[i].t == "red")
      {
        // A red marked on an earlier run is counted but not rechecked. The mark lives on the red's
        // own record (map cell n), so it lasts until Refr clears text. Reds marked in this pass
        // are only counted on the next run.
        if (((ACL)map.LstC[i].n).text == "alone") { cntAlone++; continue; }

        // Renaming the start cell keeps the search from finding this red itself.
        map.LstC[i].t = "red_";

        if (CheckAloneRed(map, i) == true)
        {
          ((ACL)map.LstC[i].n).text = "alone";          
        }

        map.LstC[i].t = "red";

        // Visited marks must be cleared before the next red, or its search would stop at cells
        // this one already explored.
        foreach (ACL clear_check in map.LstC)
        {
          if ((string)clear_check.t == "check") { clear_check.t = null; }
        }
      }
    }

    // For example, three reds already alone give red_speed 1.6; zero leaves the speed unchanged.
    switch (cntAlone)
    {
      case 1: { red_speed = 1.2f; break; }
      case 2: { red_speed = 1.4f; break; }
      case 3: { red_speed = 1.6f; break; }
      case 4: { red_speed = 1.8f; break; }
      case 5: { stop = true; GO.ONwin(); break; }
      default: break;
    }
  } // CheckAloneRed()

  /// <summary>
  /// A red is alone when none of its four neighbour cells leads, through Find, to another red.
  /// </summary>
  static bool CheckAloneRed(ACL CMap, int i)
  {
    if (Find(CMap, i + 1)) { return false; }
    if (Find(CMap, i - 1)) { return false; }
    if (Find(CMap, i + widthPanel)) { return false; }
    if (Find(CMap, i - widthPanel)) { return false; }

    return true;
  }

  /// <summary>
  /// Depth-first flood over empty cells. A "red" cell ends the search with true; an empty (null)
  /// cell is marked "check" and its four neighbours are searched; "block", "check" and "red_" cells
  /// end that branch. While the block border is in place it encloses the searched cells, so the
  /// flood stops there before reaching the grid's edges or wrapping between rows.
  /// </summary>
  static bool Find(ACL CMap, int i_root)
  {
    if ((string)CMap.LstC[i_root].t == "red") { return true; }

    if (CMap.LstC[i_root].t is null)
    {
      CMap.LstC[i_root].t = "check";
      if (Find(CMap, i_root + 1)) { return true; }
      if (Find(CMap, i_root - 1)) { return true; }
      if (Find(CMap, i_root + widthPanel)) { return true; }
      if (Find(CMap, i_root - widthPanel)) { return true; }
    }

    return false;
  }

  /// <summary>
  /// Builds a fresh cell list on each call, one record per LstPosPanel entry with l holding its
  /// centre, then stamps blocks and reds onto it; empty cells keep t null, which Find relies on.
  /// </summary>
  static ACL CreateMap()
  {
    ACL CMap = new ACL();

    // panel
    foreach (Vector2 posPanel in LstPosPanel)
    {
      CMap.C = new ACL() { l = posPanel };
    }

    AddBlockToMap(CMap);
    AddRedToMap(Cred0, CMap);
    AddRedToMap(Cred1, CMap);
    AddRedToMap(Cred2, CMap);
    AddRedToMap(Cred3, CMap);
    AddRedToMap(Cred4, CMap);

    return CMap;
  }

  static void AddBlockToMap(ACL CMap)
  {
    foreach (ACL CBlock in CLstBlock.LstC)
    {
      Vector3 posBlock = (CBlock.k as GameObject).transform.position;
      foreach (ACL Cpanel in CMap.LstC)
      {
        Vector2 posPanel = (Vector2)Cpanel.l;

        // Blocks sit on cell centres, so matching rounded coordinates is enough; a cell holding
        // two block records is simply stamped twice.
        if (Math.Round(posPanel.x, 2) == Math.Round(posBlock.x, 2) &&
            Math.Round(posPanel.y, 2) == Math.Round(posBlock.y, 2))
        {
          Cpanel.t = "block";

          break;
        }
      }
    }
  }

  static void AddRedToMap(ACL CRed, ACL CMap)
  {
    Vector3 posRed = (CRed.k as GameObject).transform.position;

    foreach (ACL Cpanel in CMap.LstC)
    {
      Vector2 posPanel = (Vector2)Cpanel.l;

      // Reds move continuously, so each is matched to the cell within half a cell of it. If two
      // reds share a cell, the later one replaces the first in n.
      if (posRed.x > posPanel.x - d_2 && posRed.x < posPanel.x + d_2 && posRed.y > posPanel.y - d_2 && posRed.y < posPanel.y + d_2)
      {
        Cpanel.t = "red";
        Cpanel.n = CRed;
        break;
      }
    }
  }



  /// <summary>
  /// Same start-up as MoveReds, but every purple gets a positive x speed and starts at x -2.25 or
  /// 2.25 at y 0, between the two border block columns.
  /// </summary>
  static void MovePurples()
  {
    if (stop == true) { return; }

    if (Cpurple0.t == "0")
    {
      Cpurple0.t = "1";
      Cpurple0.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cpurple0.l = UnityEngine.Random.Range((float)1.02, (float)1.48);

      (Cpurple0.k as GameObject).transform.position = GetPurpleStartpos();
    }
    MovePurple(Cpurple0);

    if (Cpurple1.t == "0")
    {
      Cpurple1.t = "1";
      Cpurple1.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cpurple1.l = -UnityEngine.Random.Range((float)1.02, (float)1.48);

      (Cpurple1.k as GameObject).transform.position = GetPurpleStartpos();
    }
    MovePurple(Cpurple1);

    if (Cpurple2.t == "0")
    {
      Cpurple2.t = "1";
      Cpurple2.n = UnityEngine.Random.Range((float)1.02, (float)1.48);
      Cpurple2.l = -UnityEngine.Random.Range((float)1.02, (float)1.48);

      (Cpurple2.k as GameObject).transform.position = GetPurpleStartpos();
    }
    MovePurple(Cpurple2);
  }

  /// <summary>
  /// A purple only moves where blocks are: a step is taken when the proposed position is within
  /// 0.13 of a block centre, and any other step is refused and reflected, so purples travel along
  /// the border and closed trails. Meeting the black within half a cell ends play.
  /// </summary>
  static void MovePurple(ACL Cpurple)
  {
    GameObject goPurple = Cpurple.k as GameObject;
    Vector3 pos = goPurple.transform.position;

    Vector3 posBlack = blackGO.transform.position;
    if (pos.x > posBlack.x - d_2 && pos.x < posBlack.x + d_2 && pos.y > posBlack.y - d_2 && pos.y < posBlack.y + d_2)
    {
      SetBlack_red();
      
      stop = true;
      return;
    }

    float u = Time.deltaTime * purple_speed;
    pos.x = pos.x + u * (float)Cpurple.n;
    pos.y = pos.y + u * (float)Cpurple.l;

    foreach (ACL block in CLstBlock.LstC)
    {
      Vector3 posBlock = (block.k as GameObject).transform.position;

      // 0.13 is just over half a cell, so the boxes of adjacent blocks overlap and a purple can
      // pass from one block to the next without a gap.
      if (pos.x < posBlock.x + (float)0.13 && pos.x > posBlock.x - (float)0.13 && pos.y < posBlock.y + (float)0.13 && pos.y > posBlock.y - (float)0.13) { goPurple.transform.position = pos; return; }
    }

    {
      // Bounce records work as in MoveRed, but the default reflection flips only the x speed,
      // whatever the angle of contact.
      if (Cpurple.LstC.Count == 0)
      {
        Cpurple.n = -(float)Cpurple.n;
        Cpurple.l = +(float)Cpurple.l;

        Cpurple.C = new ACL() { t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
      }
      else
      {
        if ((float)Math.Round((float)Cpurple.LstC[0].n, 2) == (float)Math.Round(goPurple.transform.position.x, 2) &&
            (float)Math.Round((float)Cpurple.LstC[0].l, 2) == (float)Math.Round(goPurple.transform.position.y, 2))
        {
          if ((string)Cpurple.LstC[0].t == "n")
          {
            Cpurple.n = -(float)Cpurple.n;
            Cpurple.l = +(float)Cpurple.l;

            Cpurple.LstC[0] = new ACL() { t = "l", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
          }
          else
          {
            Cpurple.n = +(float)Cpurple.n;
            Cpurple.l = -(float)Cpurple.l;

            Cpurple.LstC[0] = new ACL() { t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
          }
        }
        else
        {
          Cpurple.n = -(float)Cpurple.n;
          Cpurple.l = +(float)Cpurple.l;

          Cpurple.LstC[0] = new ACL() { t = "n", n = goPurple.transform.position.x, l = goPurple.transform.position.y };
        }
      }

      return;
    }
  } // MovePurple()



  /// <summary>
  /// Row-major cell centres: row i at y 4.2 - 0.25 i (down to -4.8 at i 36) and column j at x
  /// -2.375 + 0.25 j (up to 2.375 at j 19), 740 in all; z is dropped because the list holds
  /// Vector2.
  /// </summary>
  static void CreateLstPosPanel()
  {
    for (int i = 0; i < heightPanel; i++)
    {
      for (int j = 0; j < widthPanel; j++)
      {
        LstPosPanel.Add(new Vector3(minXPanel + d * j, yPanel - d * i));
      }
    }
  }

  /// <summary>
  /// Border positions: rows at y 4.2 and 3.95 at the top and -4.55 and -4.8 at the bottom, plus
  /// columns at x -2.375, -2.125, 2.125 and 2.375 down the full height. Corner cells come from both
  /// a row loop and a column loop, so they get more than one block.
  /// </summary>
  static void CreateLstBlock()
  {
    List<Vector3> LstPos = new List<Vector3>();

    for (int i = 0; i < widthPanel; i++)
    {
      LstPos.Add(new Vector3(minXPanel + d * i, yPanel, zBlock));

      if (i == widthPanel - 1) { LstPos.Add(new Vector3(minXPanel + d * i, yPanel - d, zBlock)); }
      else                     { LstPos.Add(new Vector3(minXPanel + d * i, yPanel - d, zBlock)); }
    }
    for (int i = 0; i < widthPanel; i++)
    {
      if (i == 0) { LstPos.Add(new Vector3(minXPanel + d * i, -4.55f, zBlock)); }
      else        { LstPos.Add(new Vector3(minXPanel + d * i, -4.55f, zBlock)); }

      if (i == widthPanel - 1) { LstPos.Add(new Vector3(minXPanel + d * i, -4.8f, zBlock)); }
      else                     { LstPos.Add(new Vector3(minXPanel + d * i, -4.8f, zBlock)); }
    }
    for (int i = 0; i < heightPanel; i++)
    {
      LstPos.Add(new Vector3(minXPanel, yPanel - d * i, zBlock));

      if (i == heightPanel - 1) { LstPos.Add(new Vector3(-2.125f, yPanel - d * i, zBlock)); }
      else                      { LstPos.Add(new Vector3(-2.125f, yPanel - d * i, zBlock)); }
    }
    for (int i = 0; i < heightPanel; i++)
    {
      LstPos.Add(new Vector3(2.125f, yPanel - d * i, zBlock));

      if (i == heightPanel - 1) { LstPos.Add(new Vector3(maxXPanel, yPanel - d * i, zBlock)); }
      else                      { LstPos.Add(new Vector3(maxXPanel, yPanel - d * i, zBlock)); }
    }

    FromHeapLstBlock(LstPos);
  } // CreateLstBlock()

  static void FromHeapLstBlock(List<Vector3> LstPos)
  {
    foreach (Vector3 pos in LstPos)
    {
      CLstBlock.C = FromHeapBlock(pos);
    }
  }

  /// <summary>
  /// The first pooled block with t "0" is reused and moved to pos. If none is free, a new sprite is
  /// created and added to CHeapBlock, so the pool grows but never shrinks.
  /// </summary>
  static ACL FromHeapBlock(Vector3 pos)
  {
    foreach (ACL block in CHeapBlock.LstC)
    {
      if (block.t == "0")
      {
        block.t = "1";
        (block.k as GameObject).transform.position = pos;
        return block;
      }
    }

    // Names stay distinct because the pool count only rises.
    string keyblock = "block" + CHeapBlock.LstC.Count;
    ACL new_block = new ACL() { text = keyblock, t = "1", k = GO.CreateSprite(keyblock, Res.block, pos, s, false) }; CHeapBlock.C = new_block;
    return new_block;
  }

  /// <summary>
  /// Sends every block in play, border and trail alike, back to the pool by marking it free and
  /// parking it at (100, 10); the list is emptied but the objects stay for reuse.
  /// </summary>
  static void LstBlockToHeap()
  {
    foreach (ACL block in CLstBlock.LstC)
    {
      block.t = "0";
      (block.k as GameObject).transform.position = new Vector3(100, 10, zBlock);
    }
    CLstBlock.LstC.Clear();
  }



  static Vector3 GetBlackStartpos()
  {
    // Random.Range with int bounds excludes the upper bound, so rnd is 1 to 4 and each corner is
    // equally likely.
    int rnd = UnityEngine.Random.Range(1, 5);
    if (rnd == 1) { return black_startpos1; }
    if (rnd == 2) { return black_startpos2; }
    if (rnd == 3) { return black_startpos3; }
    return black_startpos4;
  }

  static Vector3 GetPurpleStartpos()
  {
    // Gives 1 or 2.
    int rnd = UnityEngine.Random.Range(1, 3);
    if (rnd == 1) { return purple_startpos1; }
    return purple_startpos2;
  }

  /// <summary>
  /// Places black_red on the black piece with z lowered by 0.1; every game-over path calls this.
  /// </summary>
  static void SetBlack_red()
  {
    Vector3 pos = blackGO.transform.position;
    black_redGO.transform.position = new Vector3(pos.x, pos.y, pos.z - 0.1f);
  }

  static void Escape()
  {
    Application.Quit();
  }

  static void Quit()
  {
    Application.Quit();
  }

  static void Backspace()
  {
    Application.OpenURL("https://games.example/GP/GamePortal/index.html");
  }

  static void Question()
  {
    Application.OpenURL("https://games.example/Pg/Index/PgF-PgFGP_XonixAbout-GP");
  }

  /// <summary>
  /// Restarts play without recreating sprites: movers are parked and marked t "0" so the next
  /// MoveReds and MovePurples calls restart them, blocks return to the pool and the border is
  /// rebuilt.
  /// </summary>
  static void Refr()
  {
    GO.OFFrepStart();
    GO.OFFrepUpdate();
    GO.OFFrepStop();
    GO.OFFwin();

    // ONPiko returns early when fONPiko is already true, so calling OFFPiko first makes the pad
    // redraw in its off look.
    OFFPiko();
    ONPiko();

    fUp = false;
    fDown = false;
    fRight = false;
    fLeft = false;

    (Cred0.k as GameObject).transform.position = new Vector3(100, 10, zRed);
    Cred0.n = null;
    Cred0.l = null;
    Cred0.t = "0";
    // Clearing text removes the "alone" mark, so CheckAloneRed examines this red again.
    Cred0.text = null;
    (Cred1.k as GameObject).transform.position = new Vector3(100, 10, zRed);
    Cred1.n = null;
    Cred1.l = null;
    Cred1.t = "0";
    Cred1.text = null;
    (Cred2.k as GameObject).transform.position = new Vector3(100, 10, zRed);
    Cred2.n = null;
    Cred2.l = null;
    Cred2.t = "0";
    Cred2.text = null;
    (Cred3.k as GameObject).transform.position = new Vector3(100, 10, zRed);
    Cred3.n = null;
    Cred3.l = null;
    Cred3.t = "0";
    Cred3.text = null;
    (Cred4.k as GameObject).transform.position = new Vector3(100, 10, zRed);
    Cred4.n = null;
    Cred4.l = null;
    Cred4.t = "0";
    Cred4.text = null;

    (Cpurple0.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
    Cpurple0.n = null;
    Cpurple0.l = null;
    Cpurple0.t = "0";
    (Cpurple1.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
    Cpurple1.n = null;
    Cpurple1.l = null;
    Cpurple1.t = "0";
    (Cpurple2.k as GameObject).transform.position = new Vector3(100, 10, zPurple);
    Cpurple2.n = null;
    Cpurple2.l = null;
    Cpurple2.t = "0";

    blackGO.transform.position = GetBlackStartpos();

    black_redGO.transform.position = new Vector3(100, 10, zBlack - (float)0.1);

    // Returning blocks before rebuilding lets the border reuse the freed pooled blocks instead of
    // creating new ones.
    LstBlockToHeap();
    CreateLstBlock();
    // The trail's blocks were among those returned, so the trail list is emptied too.
    CLstBlockTemp.LstC.Clear();

    red_speed = (float)1.0;

    // Set last, so movement resumes only after every piece is back in its start state.
    stop = false;
  }

  static void Stop()
  {
    stop = true;
    GO.ONrepStop();
  }

  static void Win()
  {
    stop = true;
    GO.ONwin();
  }



  /// <summary>
  /// Looks the camera up by its scene name; a missing camera throws, and Start's catch hands that
  /// to GO.ONrepStart.
  /// </summary>
  static void InitCamera()
  {
    GameObject obj = GameObject.Find("Main Camera");

    if (obj == null) { throw new Exception("Camera is absent"); }

    obj.isStatic = true;
    obj.transform.position = beginCamera;

    Camera CameraScript = obj.GetComponent<Camera>();

    // Orthographic projection keeps on-screen size independent of z, so the z layers differ only
    // in depth.
    CameraScript.orthographic = true;
    CameraScript.clearFlags = CameraClearFlags.SolidColor;
    CameraScript.backgroundColor = GO.Color_bg;
  }



  /// <summary>
  /// Field size in cells; widthPanel is also the row stride in the CreateMap index.
  /// </summary>
  const int widthPanel = 20;
  const int heightPanel = 37;
  /// <summary>
  /// Cell pitch d and half pitch d_2, used for steps, snapping and most overlap tests.
  /// </summary>
  const float d = (float)0.25;
  const float d_2 = (float)0.125;

  const float zPanel = (float)2;

  const float xStart = (float)-2.25;
  const float xPanel = (float)-2.375;
  /// <summary>
  /// x of the outer cell centres; also bounds the tap area together with minYPanel and maxYPanel.
  /// </summary>
  const float minXPanel = (float)-2.375;
  const float maxXPanel = (float)2.375;
  /// <summary>
  /// y of the top row of cells; rows run downward from here.
  /// </summary>
  const float yPanel = (float)4.2;
  const float minYPanel = (float)-4.85;
  const float maxYPanel = (float)4.25;



  /// <summary>
  /// Direction flags set by keys or the pad and read by MoveBlack.
  /// </summary>
  static bool fLeft = false;
  static bool fRight = false;
  static bool fUp = false;
  static bool fDown = false;

  /// <summary>
  /// l holds the time of the black's last step.
  /// </summary>
  static ACL CClickArrow = new ACL() { l = DateTime.Now };

  /// <summary>
  /// Non-null while a pressed button is shown shrunk.
  /// </summary>
  static ACL CClick = null;

  static bool fErrorUpdate = false;

  /// <summary>
  /// Set on a loss or a win; MoveBlack, MoveReds, MovePurples and CheckAloneRed all return early
  /// while it is true.
  /// </summary>
  static bool stop = false;

  /// <summary>
  /// Scale shared by the black, black_red and block sprites.
  /// </summary>
  static Vector3 s = new Vector3((float)3.2, (float)3.2, (float)0);



  /// <summary>
  /// Cell centres in row-major order; CreateMap's indexing depends on this order.
  /// </summary>
  static List<Vector2> LstPosPanel = new List<Vector2>();



  static float zBlack = (float)0.0;

  static Vector3 black_startpos1 = new Vector3(minXPanel, yPanel, zBlack);
  static Vector3 black_startpos2 = new Vector3(maxXPanel, yPanel, zBlack);
  static Vector3 black_startpos3 = new Vector3(minXPanel, -(float)4.8, zBlack);
  static Vector3 black_startpos4 = new Vector3(maxXPanel, -(float)4.8, zBlack);

  static GameObject blackGO = null;
  static GameObject black_redGO = null;

  /// <summary>
  /// Minimum milliseconds between black steps.
  /// </summary>
  static int Black_speed_ms = 160;



  static float zRed = (float)-1.0;
  static Vector3 red_startpos = new Vector3((float)0, (float)0, zRed);

  /// <summary>
  /// Multiplier for red speeds; CheckAloneRed raises it and Refr sets it back to 1.0.
  /// </summary>
  static float red_speed = (float)1.0;

  static ACL Cred0 = new ACL(); // red
  static ACL Cred1 = new ACL(); // red
  static ACL Cred2 = new ACL(); // red
  static ACL Cred3 = new ACL(); // red
  static ACL Cred4 = new ACL(); // red



  static float zPurple = (float)-1.0;
  static Vector3 purple_startpos1 = new Vector3((float)-2.25, (float)0, zPurple);
  static Vector3 purple_startpos2 = new Vector3((float)2.25, (float)0, zPurple);
  /// <summary>
  /// Fixed purple speed multiplier, below red_speed's starting 1.0.
  /// </summary>
  static float purple_speed = (float)0.6;

  static ACL Cpurple0 = new ACL(); // purple
  static ACL Cpurple1 = new ACL(); // purple
  static ACL Cpurple2 = new ACL(); // purple



  static float zBlock = (float)1;
  /// <summary>
  /// CHeapBlock holds every block sprite ever made, CLstBlock the ones in play (border and trail),
  /// and CLstBlockTemp only the open trail, each entry also being in CLstBlock.
  /// </summary>
  static ACL CHeapBlock = new ACL(); // block
  static ACL CLstBlock = new ACL(); // block
  static ACL CLstBlockTemp = new ACL(); // block
  /// <summary>
  /// Time of the last CheckAloneRed run.
  /// </summary>
  static DateTime dtCheckAlone = DateTime.Now;



  const float zPiko = (float)-2;
  const float sPiko = (float)3;

  static float xPiko = (float)0.0;
  static float yPiko = (float)-2.75;
  /// <summary>
  /// Parking spot for pad lines that are not shown.
  /// </summary>
  static Vector3 posHeapPiko = new Vector3((float)100, (float)100, zPiko);
  /// <summary>
  /// True while the pad is shown.
  /// </summary>
  static bool fONPiko = false;

  const int lLinePiko = 110;
  const int tLinePiko = 4;

  static GameObject pikoUp1onGO = null;
  static GameObject pikoUp2onGO = null;
  static GameObject pikoUp1offGO = null;
  static GameObject pikoUp2offGO = null;
  static GameObject pikoDown1onGO = null;
  static GameObject pikoDown2onGO = null;
  static GameObject pikoDown1offGO = null;
  static GameObject pikoDown2offGO = null;
  static GameObject pikoRight1onGO = null;
  static GameObject pikoRight2onGO = null;
  static GameObject pikoRight1offGO = null;
  static GameObject pikoRight2offGO = null;
  static GameObject pikoLeft1onGO = null;
  static GameObject pikoLeft2onGO = null;
  static GameObject pikoLeft1offGO = null;
  static GameObject pikoLeft2offGO = null;
}
