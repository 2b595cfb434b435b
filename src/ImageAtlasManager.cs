/*
 * Looks up a sprite by name inside a Resources atlas path. Each path's sprites are loaded once and
 * cached for later calls, and an unknown name logs a warning and returns null.
 */
using System.Collections.Generic;
using UnityEngine;

 /*
 Usage: image.sprite = ImageAtlasManager.GetSprite(imagePath, name)
*/
public static class ImageAtlasManager
{


    private static Dictionary<string, Sprite[]> loadedObjects = new Dictionary<string, Sprite[]>();

    public static Sprite GetSprite(string atlasPath, string name)
    {
        if (!loadedObjects.ContainsKey(atlasPath))
        {
            loadedObjects[atlasPath] = Resources.LoadAll<Sprite>(atlasPath);
        }

        Sprite[] sprites = loadedObjects[atlasPath];
        // Linear scan in which the first sprite with a matching name wins.
        for (int i = 0; i < sprites.Length; i++)
        {
            if (sprites[i].name == name)
            {
                return sprites[i];
            }
        }

        Debug.LogWarningFormat("[Cant get icon] name: {0}", name);
        return null;
    }
}
