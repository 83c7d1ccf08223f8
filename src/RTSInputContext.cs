/*
 * Lists input states from INVALID, which is zero and so the default value, through the swipe
 * releases.
 */
using UnityEngine;

public enum RTSInputContext
{
    INVALID = 0,
    IDLE,
    TOUCH_BEGIN,
    HOLD_BEGIN,
    DRAG_BEGIN,
    DRAG,
    DROP,
    SELECT,
    CAM_ZOOM,
    CAM_PAN,
    ROTATE,
    STRUCTURE_ROTATE,
    SWIPE_RELEASE,
    SWIPE2_RELEASE,
}
