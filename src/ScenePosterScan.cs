/*
 * Runs the poster scan: every ImageTrackerHandler below this object reports to it. The first found
 * image grants the poster bonus once, shows the success label and returns to the defence setup
 * scene two seconds later. The found and lost handlers are unsubscribed after that first find and
 * again on disable, so later tracker events change nothing here.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ScenePosterScan : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh mLblHeading;
    [SerializeField] private tk2dTextMesh mLblSuccess;
    [SerializeField] private tk2dUIItem mBtnBack;
    [SerializeField] private GameObject mARCam;
    [SerializeField] private ViewFinderSizer mViewFinder;
    [SerializeField] private Transform mLblInfo;
    [SerializeField] private Transform mLblScanning;
    
    private ImageTrackerHandler[] mImgTrackers;
    
    private void Awake()
    {
        Shader.SetGlobalColor("_GlobalTint", Color.white);
        
        mImgTrackers = GetComponentsInChildren<ImageTrackerHandler>();
        for(int ii = 0; ii < mImgTrackers.Length; ++ii)
        {
            mImgTrackers[ii].mOnTrackerFound += OnImgTrackerFound;
            mImgTrackers[ii].mOnTrackerLost += OnImgTrackerLost;
        }
        mBtnBack.OnClick += GoBack;
        mLblSuccess.text = string.Format("Scanning success!\nYou gain {0} credits", GameDefs.BONUS_VP_SCAN_POSTER);
        // Calling the lost handler directly sets the starting labels: the heading is shown with
        // "Scanning..." and the success label is hidden.
        OnImgTrackerLost(null);
    }

    private void Start() 
    {
        mViewFinder.Init();
        // The info label sits just below the viewfinder, and the scanning and success labels just
        // above it, 0.01 units past each edge.
        mLblInfo.localPosition = new Vector3(0, -mViewFinder.sizeInWorld.y * 0.5f - 0.01f, -0.01f);
        mLblScanning.localPosition = new Vector3(0, mViewFinder.sizeInWorld.y * 0.5f + 0.01f, -0.01f);
        mLblSuccess.transform.localPosition = mLblScanning.localPosition;
        
        SceneMgr.Instance.TransitionIn(SceneMgr.TRANSITION.FADE);
    }

    private void OnDisable() 
    {
        mARCam.SetActive(false);
        TrackerDisable();
    }

    private void OnImgTrackerFound(string imgName)
    {
        mLblSuccess.gameObject.SetActive(true);
        mLblHeading.gameObject.SetActive(false);
        NetworkMgr.Instance.BonusCollectedSetPoster();

        GlobalDataGame.Instance.MyVptUpdate(GameDefs.BONUS_VP_SCAN_POSTER);
        // Unsubscribing here keeps the bonus from being granted a second time if the image is lost
        // and found again.
        TrackerDisable();
        StartCoroutine(WaitAndGoBack());
    }

    private IEnumerator WaitAndGoBack()
    {
        yield return new WaitForSeconds(2);
        GoBack();
    }

    private void TrackerDisable()
    {
        for(int ii = 0; ii < mImgTrackers.Length; ++ii)
        {
            mImgTrackers[ii].mOnTrackerFound -= OnImgTrackerFound;
            mImgTrackers[ii].mOnTrackerLost -= OnImgTrackerLost;
        }
    }

    private void OnImgTrackerLost(string imgName)
    {
        mLblSuccess.gameObject.SetActive(false);
        mLblHeading.gameObject.SetActive(true);
        mLblHeading.text = "Scanning...";
    }
    
    private void GoBack()
    {
        SceneMgr.Instance.SetNextScene("SceneRTSGameDefenceSetup", SceneMgr.TRANSITION.FADE);
    }
}
