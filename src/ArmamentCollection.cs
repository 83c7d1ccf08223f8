/*
 * Maps each ARMAMENT value to a mesh assigned in the inspector, by enum index, and returns no mesh
 * for NONE.
 */
using UnityEngine;

public class ArmamentCollection : MonoBehaviour {
    [EnumArrayMapAttribute(typeof(ARMAMENT))]
    [SerializeField]
    private Mesh[] mMeshes;

    public Mesh MeshGet(ARMAMENT type) {
        if (type == ARMAMENT.NONE) {
            return null;
        }
        return mMeshes[(int)type];
    }
}
