/*
 * Plain data for an artifact: its id, name and description.
 */
using UnityEngine;

public class Artifact
{
    public int id;
    public string name;
    public string description;
}
