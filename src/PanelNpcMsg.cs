/*
 * Shows an NPC dialog that types out its lines through an LblAnimTyping on the same object.
 * Enabling the panel starts the typing and a curve-driven transition in. The transition opens the
 * panel vertically and fades the avatar in. When the typing component reports that all content is
 * done, the same curve runs in reverse. At its end the panel raises OnPanelDone and deactivates
 * itself. Clicking the panel completes the current line, and Skip asks the typing component to
 * skip all remaining lines.
 */
using UnityEngine;

public class PanelNpcMsg : MonoBehaviour 
{
    [SerializeField]
    tk2dTextMesh        mLblContent;

    [SerializeField]
    tk2dUIItem          mPanel;

    [SerializeField]
    tk2dSprite          mSpriteAva;

    [SerializeField]
    RendererBlink       mArrowBlink;

    [SerializeField]
    AnimationCurve      mCurve;

    [SerializeField]
    float               mTransitionDur = 1;

    [SerializeField]
    tk2dUIItem          mBtnSkip;
    
    LblAnimTyping       mLblAnimType;

    /// <summary>
    /// Forwards subscriptions to the typing component. It looks that component up itself because
    /// handlers may be added before Awake has run.
    /// </summary>
    public event System.Action<int> OnContentNxt
    {
        add
        {
            if (mLblAnimType == null)
            {
                mLblAnimType            = GetComponent<LblAnimTyping>();
            }
            // Removing before adding keeps one handler from being registered twice.
            mLblAnimType.mOnContentNxt -= value;
            mLblAnimType.mOnContentNxt += value;
        }
        remove
        {
            mLblAnimType.mOnContentNxt -= value;
        }
    }

    public event System.Action OnPanelDone;

	void Awake () 
    {
        if (mLblAnimType == null)
        {
            mLblAnimType                = GetComponent<LblAnimTyping>();
        }

        mLblAnimType.mOnAnimate     += OnLblAnimate;
        mLblAnimType.mOnAnimateAllDone += OnLblAnimateDone;
        mPanel.OnClick              += OnPanelClicked;
        mBtnSkip.OnClick            += OnBtnSkip;

        mArrowBlink.gameObject.SetActive(false);

        // Replaces the "#NAME#" token in each line with the player's name and rank, writing the
        // result back into the contents array once on wake.
        string[] contents               = mLblAnimType.contents;
        string nameWithRank             = GlobalDataGame.Instance.playerInfoMine.nameWithRank;
        for (int i = 0; i < contents.Length; i++)
        {
            string content              = contents[i];
            contents[i]                 = content.Replace("#NAME#", nameWithRank);
        }
	}

    void OnEnable()
    {
        mLblAnimType.AnimateBegin();

        // The inverse duration is passed as the coroutine parameter and read back as param[0] to
        // normalize elapsed time.
        float durInv                    = 1.0f / mTransitionDur;
        StartCoroutine(Util.ExecuteWithDuration(mTransitionDur, OnTransitionIn, durInv));
    }

    public string ContentGet(int idx)
    {
        if (mLblAnimType == null)
        {
            mLblAnimType                = GetComponent<LblAnimTyping>();
        }
        return mLblAnimType.contents[idx];
    }

    public void ContentSet(int idx, string content)
    {
        if (mLblAnimType == null)
        {
            mLblAnimType                = GetComponent<LblAnimTyping>();
        }
        mLblAnimType.contents[idx]      = content;
    }

    void OnLblAnimate(string curContent, LblAnimTyping.STATE curState)
    {
        mLblContent.text            = curContent;

        // The blinking arrow shows only while the current line has finished typing.
        mArrowBlink.gameObject.SetActive(curState == LblAnimTyping.STATE.CUR_CONTENT_DONE);
    }

    void OnLblAnimateDone()
    {
        print("ALL DONE");
        float durInv                    = 1.0f / mTransitionDur;
        StartCoroutine(Util.ExecuteWithDuration(mTransitionDur, OnTransitionOut, durInv));
    }

    void OnPanelClicked ()
    {
        mLblAnimType.FinishCurContent();
    }

    void OnTransitionIn(float curT, object[] param)
    {
        float durInv                    = (float)param[0];
        // curT * durInv turns elapsed time into a 0 to 1 fraction. With a duration of 1, half a
        // second gives 0.5 before the curve is applied.
        float curRatio                  = mCurve.Evaluate(curT * durInv);
        TransitionSet(curRatio);
    }

    void OnTransitionOut(float curT, object[] param)
    {
        float durInv                    = (float)param[0];
        float curRatio                  = 1 - mCurve.Evaluate(curT * durInv);
        TransitionSet(curRatio);

        // Only an exact 0 ends the panel, so the curve must evaluate to exactly 1 at its end for
        // OnPanelDone to fire.
        if (curRatio == 0)
        {
            if (OnPanelDone != null)
            {
                OnPanelDone();
            }
            
            gameObject.SetActive(false);
        }
    }

    void TransitionSet(float curRatio)
    {
        // The ratio scales the panel's height and sets the avatar alpha, so 0 is closed and
        // invisible and 1 is fully open.
        mPanel.transform.localScale     = new Vector3(1, curRatio, 1);
        mSpriteAva.color                = new Color(1, 1, 1, curRatio);
    }

    void OnBtnSkip ()
    {
        print("SI=KIPP");
        mLblAnimType.mSkipAll           = true;
    }
}
