/*
 * Holds a cell's target line and rotation numbers beside its current ones; neededPosition is true
 * only when all three match.
 */
using UnityEngine;

public class CellInfo : MonoBehaviour
{
    public int hLineNum = 0;
    public int vLineNum = 0;
    public int rotNum   = 0;

    public int curHLineNum = 0;
    public int curVLineNum = 0;
    public int curRotNum   = 0;

    public bool neededPosition () {
        return
            hLineNum == curHLineNum &&
            vLineNum == curVLineNum &&
            rotNum == curRotNum;
    }

    /// <summary>
    /// Cycles through 0 to 3, so four calls bring the cell back.
    /// </summary>
    public void changeRotNum() {
        curRotNum++;
        if (curRotNum > 3) {
            curRotNum = 0;
        }
    }
}
