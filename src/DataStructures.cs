/*
 * Holds level generation data: static generator settings, a 2D grid of VirtualCells stored as an
 * array of column wrappers, and a small record of type and direction with a copy helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorValues
{
    public static int seed;

    public static bool multiStorey;
    public static int numberOfStoreys;
}

[System.Serializable]
public class VirtualCellGrid: IEnumerable<VirtualCell>
{
    /// <summary>
    /// An array of wrapper objects takes the place of VirtualCell[,] because Unity's serializer
    /// can't store multidimensional or nested arrays directly.
    /// </summary>
    [SerializeField]
    VirtualCellArray[] grid;
    [SerializeField]
    int size_x;
    [SerializeField]
    int size_y;



    public VirtualCellGrid(int size_x, int size_y)
    {
        this.size_x = size_x;
        this.size_y = size_y;
        grid = new VirtualCellArray[size_x];
        for (int x = 0; x < size_x; x++)
        {
            grid[x] = new VirtualCellArray(size_y);
        }
    }

    /// <summary>
    /// The first index selects the x column (0..size_x-1); the second selects the y cell within it
    /// (0..size_y-1).
    /// </summary>
    public VirtualCell this[int i, int j]
    {
        get { return grid[i][j]; }
        set { grid[i][j] = value; }
    }

    
    [System.Serializable]
    class VirtualCellArray
    {
        [SerializeField]
        VirtualCell[] array;
        public VirtualCellArray(int size)
        {
            array = new VirtualCell[size];
        }

        public VirtualCell this[int i]
        {
            get
            {
                // Only an index past the end is logged, with the index and array length, before
                // the access throws; negative indices throw without a log.
                if(i >= array.Length)
                {
                    Debug.Log(i + " " + array.Length);
                }
                return array[i];
            }
            set { array[i] = value; }
        }
    }

    public IEnumerator<VirtualCell> GetEnumerator()
    {
        // Cells are yielded x-major: a 2×3 grid gives [0,0], [0,1], [0,2], [1,0], [1,1], [1,2].
        for (int i = 0; i < size_x; i++)
            for (int j = 0; j < size_y; j++)
                yield return grid[i][j];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}


[System.Serializable]
public class CellInstance
{
    public VirtualCell.CellType type;
    public VirtualMap.DirectionType dir;

    public CellInstance(VirtualCell.CellType type, VirtualMap.DirectionType dir)
    {
        this.type = type;
        this.dir = dir;
    }

    /// <summary>
    /// Builds a new instance with the same type and dir, so reassigning the copy's fields leaves
    /// the original unchanged.
    /// </summary>
    public static CellInstance Copy(CellInstance other)
    {
        return new CellInstance(other.type, other.dir);
    }
}
