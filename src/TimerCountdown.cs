/*
 * A countdown in seconds that its owner must drive by calling Update once per frame. Callbacks
 * fire only when the whole-second value drops, giving the new integer seconds and an "Xm Ys"
 * string.
 */
using UnityEngine;
using System;

public class TimerCountdown {

    public Action<int> mOnUpdate;
    public Action<string> mOnUpdateFormatted;
    float mTime;

	bool mUpdate = true;
	public bool updateTime { set { mUpdate = value; } }

    public float timeCur { get { return mTime; } }

    public void TimerSet(int startTime) {
        mTime = startTime;
    }

    public void Update() {
        // Stops once the time reaches zero or updating is paused with updateTime.
        if(mTime <= 0 || !mUpdate) {
            return;    
        }
		
        int prev = (int)mTime;
        mTime -= Time.deltaTime;

		// Casting truncates toward zero; going from 61.02 to 60.99 reports 60, shown as "1m 0s",
		// and 125 is shown as "2m 5s".
		int cur = (int)mTime;
		if(prev != cur) {
			// The last report is 0, sent when the time drops below 1; a later step below zero
			// truncates to 0 again, so it fires nothing, and Update then stops.
			if(mTime <= 0) { mTime = 0; }
			if(mOnUpdate != null)
				mOnUpdate(cur);
            if(mOnUpdateFormatted != null) {
                int minute = cur / 60;
                int seconds = (int)Mathf.Repeat(cur, 60);
                string minuteStr = minute > 0 ? minute + "m " : string.Empty;
                mOnUpdateFormatted(minuteStr + seconds + "s");
            }
		}
    }
}
