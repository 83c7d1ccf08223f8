using UnityEngine;

/// <summary>
/// Defines the slide in/out transition behaviour.
/// </summary>
public interface ITransition {

    void OnTransitionInStart ();
    /// <summary>
    /// Receives the current progress ratio on each update of the slide-in.
    /// </summary>
    void OnTransitionInUpdate ( float curRatio );
    void OnTransitionInDone ();

    void OnTransitionOutStart ();
    void OnTransitionOutUpdate ( float curRatio );
    void OnTransitionOutDone ();

    void UnInit ();
}
