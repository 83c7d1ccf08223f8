// Stand-in for Unity Standard Assets' ImageEffectBase: a camera effect holding its shader and a lazily made material; nothing is rendered.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material mMaterial;

	protected virtual void Start()
	{
		if (shader == null)
			enabled = false;
	}

	protected Material material
	{
		get
		{
			if (mMaterial == null)
			{
				mMaterial = new Material(shader);
				mMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return mMaterial;
		}
	}

	protected virtual void OnDisable()
	{
		if (mMaterial)
			DestroyImmediate(mMaterial);
	}
}
