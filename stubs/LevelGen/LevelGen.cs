// Stand-in for the procedural level generator's GenericChoice<T>, VirtualCell and VirtualMap: only what the
// generator's files in src (DataStructures.cs, SpriteChoice.cs, Texture2DChoice.cs) name.
using System;

[Serializable]
public class GenericChoice<T>
{
}

[Serializable]
public class VirtualCell
{
    public enum CellType
    {
    }
}

[Serializable]
public class VirtualMap
{
    public enum DirectionType
    {
    }
}
