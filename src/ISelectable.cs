/*
 * Describes a positioned object that is told when it is selected and deselected.
 */
using UnityEngine;

public interface ISelectable {

    Vector3 position { get; set; }

    void OnSelected();
    void OnDeSelected();
}
