/*
 * Contract for an item that can be dragged, reports its bounds, and can be dropped onto an
 * IDroppable.
 */
using UnityEngine;

public interface IDraggable {

    Vector3 pos { get; set; }
    Bounds bounds { get; }
    bool draggable { get; set; }
    IDroppable curDrop { get; set; }

    void Reset();

    void OnDragBegin();
    void OnDrag();
    void OnDragEnd();

    void OnDropped(IDroppable dropItm);
}
