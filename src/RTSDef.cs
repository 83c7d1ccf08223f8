/*
 * Defines entity message codes, each with an explicit integer value, and a one-member NPC enum.
 */
using UnityEngine;

/// <summary>
/// Because every value is written out, reordering the members keeps each code's number, so stored
/// or compared integers keep their meaning.
/// </summary>
public enum RTS_ENTITY_MSG {
    SHOOTER_INIT_PRI = 0,
    SHOOTER_INIT_SEC = 1,
    STANCE_SET_HOLD = 2,
    POSITION_GROUND_GET = 3,
    UNIT_CREATE_DEF = 4,
    CLICK_DRAW_PATH_GET = 5,
    LINE_PATH_SHOW = 6,
    PATHSET_CB_GET = 7,
    IS_PATH_TRAVEL_DONE = 8,
    PATH_TO_TARGET_SET = 9,
    UNIT_FACADE_SET = 10,
    GAMEOBJ_TO_RTSOBJ_MAP = 11,
    UNIT_UP_PROG_STRUCTURE_SPAWN = 12,
    TURNING_PASS_COUNT = 13,
    ON_TURNING_PASS = 14,
    ON_PICKING = 15,
    SHOOTER_ENABLE = 16,
    STRUCTURE_SPAWN_UNIT_COUNT_SET = 17,
    ON_FIND_NEW_TARGET_AFTER_PASS = 18,
    MAT_SET = 19,
    MAT_REVERT = 20,
}

public enum NPC
{
    PILOT = 0,
}
