/*
 * A pool of floating labels; Show claims a free label and displays msg at the given position,
 * offset and color.
 */
using UnityEngine;

public class PoolLblFloating : ObjectPooler<Tk2dUILblFloat>
{
    public Tk2dUILblFloat Show(string msg, Vector3 targetWorld, float offsetY, Color color, bool isWorldPos = true)
    {
        Tk2dUILblFloat obj = Claim();
        obj.Show(msg, targetWorld, offsetY, color, isWorldPos);

        return obj;
    }
}
