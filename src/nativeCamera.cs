/*
 * Shows the device camera feed as a background sprite. Init opens a camera texture sized to the
 * screen's aspect and starts it, and a coroutine waits for the first frame before building the
 * sprite. OnDisable stops the camera.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[RequireComponent(typeof(tk2dSpriteFromTexture))]
public class nativeCamera : MonoBehaviour {

private tk2dSpriteFromTexture mBgTex;
WebCamTexture mWebCamTex;

public void Init()
{
    mBgTex = GetComponent<tk2dSpriteFromTexture>();

    float screenAspect = (float)Screen.width / (float)Screen.height;
    int bgH = 480;
    // The requested height is 480 and the width follows the aspect, so a 16:9 screen gives 853.
    int bgW = (int)(screenAspect * bgH);
    for (int i = 0; i < WebCamTexture.devices.Length; i++)
    {
        // Each back-facing device overwrites the choice, so the last one found is used; if there
        // is none, the default device is opened below.
        if (WebCamTexture.devices[i].isFrontFacing == false)
        {
            print("CAMERA INDEX:" + i);
       		mWebCamTex = new WebCamTexture(WebCamTexture.devices[i].name, bgW, bgH, 30);
        }
    }
    if (mWebCamTex == null)
	{
        mWebCamTex = new WebCamTexture(bgW, bgH, 30);
    }
    mWebCamTex.Play();
    StartCoroutine(WaitForPlay());
}

IEnumerator WaitForPlay()
{
  while (!mWebCamTex.didUpdateThisFrame)
  {
     yield return new WaitForEndOfFrame();
  }
  
    mBgTex.Create(tk2dSpriteCollectionSize.Explicit(1f, mWebCamTex.height), 
    mWebCamTex, tk2dBaseSprite.Anchor.MiddleCenter);
	
    // A vertically mirrored feed is flipped back with a negative Y scale.
    float scaleY = mWebCamTex.videoVerticallyMirrored ? -1 : 1;
    mBgTex.transform.localScale = new Vector3(1f , scaleY, 1f );
}

void OnDisable()
{
    if (mWebCamTex != null)
    {
    	mWebCamTex.Stop();
    }	
}

}
