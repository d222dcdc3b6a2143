/*
 * Draws one editor gizmo at a target object's position, with shape, size and color chosen in the
 * inspector.
 */
using UnityEngine;

public class DrawGizmos : MonoBehaviour
{
	public enum GIZMO_TYPE
	{
		SPHERE = 0,
		CUBE,
		CROSS,
		WIRE_SPHERE,
		WIRE_CUBE
	}

	public GameObject go_target;
	public GIZMO_TYPE enum_type;
	/// <summary>
	/// Radius for spheres, full edge length for cubes, and half the arm length for the cross.
	/// </summary>
	public float f_size;
	public Color color_color;

	private void OnDrawGizmos()
	{
		if( go_target == null )
			return;

		switch( enum_type )
		{
			case GIZMO_TYPE.SPHERE:
				Gizmos.color = color_color;
				Gizmos.DrawSphere(go_target.transform.position, f_size);
				break;
			case GIZMO_TYPE.CUBE:
				Gizmos.color = color_color;
				Gizmos.DrawCube(go_target.transform.position, new Vector3(f_size, f_size,f_size));
				break;
			// The cross has only X and Y arms, each spanning 2 * f_size; nothing is drawn along Z.
			case GIZMO_TYPE.CROSS:
				Gizmos.color = color_color;
				Vector3 v_pos = go_target.transform.position;
				Gizmos.DrawLine(v_pos + new Vector3(-f_size,0f,0f), v_pos + new Vector3(f_size,0f,0f));
				Gizmos.DrawLine(v_pos + new Vector3(0f,-f_size,0f), v_pos + new Vector3(0f,f_size,0f));
				break;
			case GIZMO_TYPE.WIRE_SPHERE:
				Gizmos.color = color_color;
				Gizmos.DrawWireSphere(go_target.transform.position, f_size);
				break;
			case GIZMO_TYPE.WIRE_CUBE:
				Gizmos.color = color_color;
				Gizmos.DrawWireCube(go_target.transform.position, new Vector3(f_size, f_size,f_size));
				break;
		}
	}

}
