using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's state; a struct, so PlayerManager copies it out of playerArray and writes it back.
/// </summary>
public struct playerInfo
{
    public string team;
    public GameObject model;
    public int x;
    public int y;
    public Orientation orientation;
    public int level;
    public Dictionary<Resource, int> inventory;
}
