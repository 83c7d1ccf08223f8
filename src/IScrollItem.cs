/*
 * Describes a list item by its index, its bound height and width, and its position.
 */
using UnityEngine;

public interface IScrollItem {

    int itmIdx { get; set; }

    float boundH { get; }
    float boundW { get; }

    Vector3 pos { get; }
}
