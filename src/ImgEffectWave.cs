/*
 * Image effect that draws each frame through the Custom/Wave shader. Update copies the amplitude,
 * frequency, time and both colours into the material every frame, and OnRenderImage only blits.
 * Nothing here advances mCurTime; the owning script, such as TransWave, moves it forward.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Wave")]
//==========================================================
public class ImgEffectWave : ImageEffectBase 
//==========================================================
{
	public float mAmpX = 0.5f;
	public float mAmpY = 0.0f;
	public float mFreqX = 1.0f;
	public float mFreqY = 1.0f;
	/// <summary>
	/// Sent to the shader as it stands; this class never changes it.
	/// </summary>
	public float mCurTime = 0.0f;
	public Color mClearColor = Color.black;
	public Color mColor = Color.white;
	/// <summary>
	/// Never sent to the shader; TransWave reads it to scale how fast it advances mCurTime.
	/// </summary>
	public float mSpd = 1.0f;
		
	//----------------------------------------------------------		
	void OnEnable()
	//----------------------------------------------------------
	{
		shader = Shader.Find("Custom/Wave");
		
		if (shader == null)
		{
			// Only logs the problem; unlike the pixellate effect it does not pause the player.
			Debug.LogError("Wave Shader not found!");
		}
	}
	
	//----------------------------------------------------------
	void Update()
	//----------------------------------------------------------
	{
		material.SetFloat("mAmpX", mAmpX);
		material.SetFloat("mAmpY", mAmpY);
		material.SetFloat("mFreqX", mFreqX);
		material.SetFloat("mFreqY", mFreqY);
		material.SetFloat("mCurTime", mCurTime);
		
		material.SetColor("mColor", mColor);
		material.SetColor("mClearColor", mClearColor);
	}
	
	//----------------------------------------------------------
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	//----------------------------------------------------------
	{	
		Graphics.Blit(source, destination, material);
	}
}
