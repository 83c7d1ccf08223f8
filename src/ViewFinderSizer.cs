/*
 * Sizes the sliced viewfinder sprite and its mask to a fraction of the tk2d camera's native width,
 * keeping the screen's aspect ratio. After Init, sizeInWorld holds the resulting world size, which
 * the scan scenes use to place their labels.
 */
using UnityEngine;

public class ViewFinderSizer : MonoBehaviour
{
    [SerializeField] private float mScreenRatio = 0.5f;
    private Vector2 mSzInWorld;

    public Vector2 sizeInWorld { get { return mSzInWorld; } }
    
    public void Init()
    {
        tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
        tk2dUIMask mask = GetComponentInChildren<tk2dUIMask>();
        tk2dCamera cam = FindObjectOfType<tk2dCamera>();
        
        Vector2 nativeCamSz = cam.NativeResolution;
        float screenRatio = (float)Screen.height / (float)Screen.width;
        // With a native width of 1024, a 1920×1080 screen (ratio 0.5625) and an mScreenRatio of
        // 0.5, the sprite is 512 × 288.
        Vector2 sprSz = new Vector2(nativeCamSz.x, nativeCamSz.x * screenRatio) * mScreenRatio;

        sprite.dimensions = sprSz;
        Vector2 spriteTexelSz = sprite.CurrentSprite.texelSize;
        Vector2 worldSz = new Vector2(spriteTexelSz.x * sprSz.x, spriteTexelSz.y * sprSz.y);
        mSzInWorld = new Vector2(worldSz.x, worldSz.y);
        mask.size = mSzInWorld;
        mask.Build();
    }
}
