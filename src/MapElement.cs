/*
 * Plain data record holding an x, y, z position, four side-wall flags and a level-change flag.
 */
using UnityEngine;
using UnityEngine.UI;


public class MapElement
{
    public float x;
    public float y;
    public float z;
    public bool frontWall;
    public bool backWall;
    public bool leftWall;
    public bool rightWall;
    public bool isLevelChange;
}
