/*
 * Holds an editable array of 3D points on a component and has no behaviour of its own.
 */
using UnityEngine;
using Vectrosity;

public class PolyLine : MonoBehaviour
{
	public Vector3[] positions = new Vector3[0];
}
