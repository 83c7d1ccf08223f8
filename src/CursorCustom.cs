/*
 * Shows a tk2d sprite as a mouse cursor whose image is picked from mSpriteIds by an enum value of
 * T. ImgSet switches or hides the image and snaps it to the mouse, then Update keeps it there each
 * frame, with PosSet mapping the screen point through mUiCam.
 */
using UnityEngine;
using System;

public abstract class CursorCustom<T> : MonoBehaviour {

    [SerializeField]
    private tk2dSprite mSpriteCursor;

    [SerializeField]
    private Camera mUiCam;  // used to set mouse sprite to screen position

    protected string[] mSpriteIds;

    private Transform mSpriteTrans;

    public void ImgSet ( T imgIdx )
    {
        if ( !imgIdx.GetType().IsEnum ) {
            Debug.LogError( "T must be a type of Enum!" );
        }

        // Unboxing through object needs the enum's underlying type to be int, else the cast
        // throws.
        int imgIdxInt = (int)(object) imgIdx;
        if ( imgIdxInt >= mSpriteIds.Length ) {
            Debug.LogError( "INVALID CURSOR INDEX!" );
        }

        // A negative value such as -1 hides the cursor instead of picking an image.
        if ( imgIdxInt < 0 ) {
            mSpriteCursor.gameObject.SetActive( false );
        } else {
            mSpriteCursor.gameObject.SetActive( true );

            mSpriteCursor.spriteId = mSpriteCursor.GetSpriteIdByName( mSpriteIds[imgIdxInt] );

            if ( mSpriteTrans == null ) {
                mSpriteTrans = mSpriteCursor.GetComponent<Transform>();
            }
        }

        PosSet( Input.mousePosition );
    }

    void Update ()
    {
        if ( !mSpriteCursor.gameObject.activeInHierarchy ) {
            return;
        }

        PosSet( Input.mousePosition );
    }

    void PosSet ( Vector2 scrnPos )
    {
        // Also guards mSpriteTrans, which is fetched only once an image has been shown.
        if ( !mSpriteCursor.gameObject.activeInHierarchy ) {
            return;
        }

        Vector3 pos = mUiCam.ScreenToWorldPoint( scrnPos );
        pos.y += 0.1f;   // so the mouse doesn't cover up the selection
        pos.z = mSpriteTrans.position.z;
        mSpriteTrans.position = pos;
    }
}
