/*
 * Image effect that draws each rendered frame through the Custom/MosaicPixellate shader. Cell
 * count and tint come from public fields that TransPixellate changes during a transition. The cell
 * count is sent right before every blit, the tint in every Update, and the cell maximum only on
 * enable.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Pixellate")]
//==========================================================
public class ImgEffectPixellate : ImageEffectBase 
//==========================================================
{
	public int mCellCount = 1;
	public int mCellMax = 200;
	public Color mColor = Color.white;

	//----------------------------------------------------------
	void OnEnable()
	//----------------------------------------------------------
	{
		shader = Shader.Find("Custom/MosaicPixellate");
		
		if (shader == null)
		{
			Debug.LogError("Pixellate Shader not found!");
			// Pauses the editor player so the missing shader is noticed at once.
			Debug.Break();
		}

		material.SetFloat("mCellCount", (float)mCellCount);
		material.SetFloat("mCellMax", (float)mCellMax);
	}
	
	//----------------------------------------------------------
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	//----------------------------------------------------------		
	{	
		// Sent again every frame so cell count changes made between frames show in this blit.
		material.SetFloat("mCellCount", (float)mCellCount);

		Graphics.Blit(source, destination, material);
	}
	
	//----------------------------------------------------------
	public void Update()
	//----------------------------------------------------------
	{
		material.SetColor("mColor", mColor);
	}
}
