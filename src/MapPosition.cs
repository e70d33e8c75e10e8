/*
 * A row and column pair on a grid, with a copy constructor and Debug text such as (2,3).
 */
using UnityEngine;

public class MapPosition {
    public int R;
    public int C;

    public MapPosition() {
        R = 0; C = 0;
    }

    public MapPosition(int r, int c) {
        R = r; C = c;
    }

    public MapPosition(MapPosition vec) {
        R = vec.R;
        C = vec.C;
    }

    public string Debug() {
        return "(" + R + "," + C + ")";
    }
}
