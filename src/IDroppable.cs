/*
 * Counterpart drop target that judges an offered item, accepts it, and remembers the item placed
 * on it.
 */
using UnityEngine;

public interface IDroppable {

    Vector3 pos { get; set; }
    Bounds bounds { get; }
    bool occupied { get; }
    IDraggable curItm { get; set; }

    void Reset();
    bool OnDropEval(IDraggable dragItm);
    void OnDropped(IDraggable dragItm);
}
