/*
 * Keeps a fixed catalog of twelve artifacts plus the ids the player has found, and answers lookups
 * and localized descriptions from them. The constructor fills the catalog once. AddArtifactToFound
 * records ids without repeats, and IsArtifactFound decides whether GetArtifactDescription returns
 * the real text or a placeholder.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class ArtifactManager
{
    /// <summary>
    /// Catalog built in the constructor. Ids run 1 to 12, each used exactly once.
    /// </summary>
    private List<Artifact> artifacts = new List<Artifact>();

    /// <summary>
    /// Public, so other code can read or fill it directly. AddArtifactToFound is the path that
    /// keeps it free of repeats and in first-added order.
    /// </summary>
    public List<int> foundArtifacts = new List<int>();

    /// <summary>
    /// The name and description strings set here are not what GetArtifactDescription shows; that
    /// text comes from localization keys.
    /// </summary>
    public ArtifactManager()
    {
        Artifact artifact = new Artifact();
        artifact.id = 1;
        artifact.name = "The First artifact";
        artifact.description = "We got the first artifact from the blacksmith. ( bonus: +15% to luck)";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 2;
        artifact.name = "The Second artifact";
        artifact.description = "Second artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 3;
        artifact.name = "The third artifact";
        artifact.description = "third artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 4;
        artifact.name = "The fourth artifact";
        artifact.description = "fourth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 5;
        artifact.name = "The fifth artifact";
        artifact.description = "fifth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 6;
        artifact.name = "The sixth artifact";
        artifact.description = "sixth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 7;
        artifact.name = "The seventh artifact";
        artifact.description = "seventh artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 8;
        artifact.name = "The eighth artifact";
        artifact.description = "eighth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 9;
        artifact.name = "The ninth artifact";
        artifact.description = "ninth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 10;
        artifact.name = "The tenth artifact";
        artifact.description = "tenth artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 11;
        artifact.name = "The eleventh artifact";
        artifact.description = "eleventh artifact";
        artifacts.Add(artifact);
        artifact = new Artifact();
        artifact.id = 12;
        artifact.name = "The twelfth artifact";
        artifact.description = "twelfth artifact";
        artifacts.Add(artifact);
    }

    public Artifact GetArtifactById(int id)
    {
        // Linear search over the catalog. An id outside 1 to 12 matches nothing, and List.Find
        // then returns the default value for Artifact.
        return artifacts.Find((Artifact artifact) => artifact.id == id);
    }

    public List<Artifact> GetFoundArtifacts(List<int> artifactIds)
    {
        List<Artifact> list = new List<Artifact>();
        // Builds the result from foundArtifacts in the order ids were recorded, with one catalog
        // lookup per id.
        foreach (int foundArtifact in foundArtifacts)
        {
            list.Add(GetArtifactById(foundArtifact));
        }
        return list;
    }

    public string GetArtifactDescription(int id)
    {
        if (IsArtifactFound(id))
        {
            // The key is built from the id, so id 3 gives "Artifact/3Desc". Every unfound id
            // shares the single placeholder key below.
            return LocalizationManager.GetTranslation("Artifact/" + id + "Desc");
        }
        return LocalizationManager.GetTranslation("Artifact/Not found yet");
    }

    public bool IsArtifactFound(int id)
    {
        if (foundArtifacts.Contains(id))
        {
            return true;
        }
        return false;
    }

    public void AddArtifactToFound(int id)
    {
        // Skips ids already present, so picking up the same artifact twice still leaves one entry.
        if (!foundArtifacts.Contains(id))
        {
            foundArtifacts.Add(id);
        }
    }
}
