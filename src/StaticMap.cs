/*
 * Holds fixed integer rows for four levels, reached through mStatic in level order, plus a
 * serializable Tornado record with a Size and an x, y position.
 */
using UnityEngine;

[System.Serializable]
public class Tornado {
    public int Size;
    public int x, y;
} //設定一個型態為Tornado的型態

public class StaticMap {
    private static int[] lv1 = new int[]{
        2,1,5,5,1,3,4,3,0,0,2,0,1,2,5,1,4,4,0,0,5,3,5,4,2,1,2,1,3,1,0,3,4,0,4,5
    };
    private static int[] lv2 = new int[]{
        2,3,4,4,4,5,0,2,4,4,5,0,3,3,2,4,2,3,3,0,3,0,2,3,5,5,2,4,0,4,2,1
    };
    private static int[] lv3 = new int[]{
        4,2,4,4,0,4,2,3,0,1,0,4,3,5,5,3,2,1,2,5,5,4,5,5,2,4,4,3,1,5,1,2,0,5,1,4,5,5
    };
    private static int[] lv4 = new int[]{
        5,4,0,5,0,0,2,2,4,5,3,3,4,2,2,1,2,2,5,4,5,2,2,1,0,4,5,2,3,0,1,4,3,0,5,1,0,1,2
    };
    /// <summary>
    /// Rows differ in length (36 values in the first, 32 in the second), so readers must use each
    /// row's own Length.
    /// </summary>
    public static int[][] mStatic = new int[][]{
        lv1, lv2, lv3, lv4
    };
}
