using System.Collections.Generic;



// a cell of the game's lists: t, k, n and l hold values of any kind, LstC the list under it
public class ACL
{
  public object t;
  public object k;
  public object n;
  public object l;
  public string text;

  public List<ACL> LstC = new List<ACL>();

  public ACL C
  {
    set { LstC.Add(value); }
  }
}
