/*
 * Draws a filled editor gizmo over a collider's world bounds in a chosen color.
 */
using UnityEngine;

public class DrawCollider : MonoBehaviour
{
	public Color color_gizmo;
	public Collider collider_myCollider;

	public void OnDrawGizmos()
	{
		if( collider_myCollider == null )
			return;
		
		Gizmos.color = color_gizmo;
		Gizmos.DrawCube(collider_myCollider.bounds.center, collider_myCollider.bounds.size);
	}
}
