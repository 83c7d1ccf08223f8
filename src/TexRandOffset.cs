/*
 * Each frame, sets the named texture's offset to a random point in [0,1] on both axes, which
 * scrolls the texture to a new spot every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class TexRandOffset : MonoBehaviour {
	
	[SerializeField]
	string mTexName = "_MainTex";

	Material mMat;

	void Awake() {
		// Renderer.material gives this renderer its own material instance, so the offset does not
		// affect other objects using the same material.
		mMat = GetComponent<Renderer>().material;
	}

	void Update() {
		float x = Random.Range(0f, 1f);
		float y = Random.Range(0f, 1f);
		mMat.SetTextureOffset(mTexName, new Vector2(x, y));
	}
}
