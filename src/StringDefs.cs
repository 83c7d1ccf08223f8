/*
 * Holds fixed UI text: two public constants and a private table mapping STR_DEF keys to messages,
 * read through the StrGet extension method.
 */
using UnityEngine;
using System.Collections.Generic;

public static class StringDefs {

	public  const string    GAME_TITLE          = "One Force: Reloaded";
	public  const string    MSG_NOT_ENOUGH_VP   = "Not enough Victory Points!";

	private static Dictionary<STR_DEF, string>  mStrDb  = new Dictionary<STR_DEF, string>(){
		{STR_DEF.MSG_SELECT_OTHER_SLOT,   "Unit deployed. Please select another unit." },
		{STR_DEF.MSG_SELECT_SLOT,         "Please select a unit."                      },
		{STR_DEF.MSG_DEPLOY_OUT_DROPZONE, "Cannot deploy in dropzone."                 },
		{STR_DEF.MSG_OPP_ONLINE,          "Opponent is online. Please try again later."},

		{STR_DEF.UNLOCK_SLOT_GBAD,        "Unlocked by AWO Level "                     },
		{STR_DEF.UNLOCK_SLOT_PILOT,       "Unlocked by Pilot Level "                   },
		{STR_DEF.UNLOCK_UNIT,             "Unlocked by AFE Level "                     },
		{STR_DEF.INSUFFICIENT_VP,         "Insufficient Credits"                       },
		{STR_DEF.NO_UNITS_TO_ATK,         "No units to attack. Train some units before attacking."},

		{STR_DEF.MSG_LVL_UP,              "You have now reached level {0}!"            },
		{STR_DEF.MSG_PROMOTED,            "^c4fffYou have been promoted to\n^cff0f{0}!"},
		{STR_DEF.MSG_CONTINUE,            "\n^cfc0f<Touch to continue>"                },
	};

	/// <summary>
	/// An extension on STR_DEF, called as key.StrGet(). It indexes the table directly, so a key
	/// without an entry throws KeyNotFoundException. Texts containing {0} are returned unformatted,
	/// and the unlock texts end in a space that is part of the returned string.
	/// </summary>
	public static string StrGet(this STR_DEF def){
		return mStrDb[def];
	}
}
