using UnityEngine;
using System;

/// <summary>
/// To enable other components when a text / sprite is updated
/// </summary>
public interface IUIItmUpdateNotifier {

    event Action < tk2dTextMesh > OnLblUpdate;
    /// <summary>
    /// The string argument accompanies the sprite that was updated.
    /// </summary>
    event Action < tk2dSprite, string > OnSpriteUpdate;
}
