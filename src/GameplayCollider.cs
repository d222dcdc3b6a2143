using UnityEngine;

/// <summary>
/// A gameplay box that belongs to a master object. Subclasses decide in OnTriggerEnter whether
/// they hit the other box; the side that lands a hit invokes CONFIRM_HIT, the side that takes it
/// gets ReceiveHit.
/// </summary>
public class GameplayCollider : MonoBehaviour
{
	public enum COLLIDER_TYPE
	{
		NONE = 0,
		// A body that takes hits; bullets name it BODY where players and enemies say NONE.
		BODY = NONE,
		HIT_NORMAL,
		// Dash, uppercut and stomp boxes: b_normalResistence resists HIT_NORMAL only.
		HIT_STRONG,
		// The player's root, which WinArea looks for.
		PLAYER
	}

	[Header("Setup")]
	public GameObject go_master;
	public COLLIDER_TYPE enum_type;
	public bool b_isEnemy;
	public bool b_normalResistence;

	public System.Action<GameObject> CONFIRM_HIT;
	public System.Action<GameObject> RECEIVE_HIT;

	public virtual void OnTriggerEnter(Collider collider)
	{
	}

	public virtual bool CheckValidHit(GameplayCollider otherCollider)
	{
		return true;
	}

	public void ReceiveHit(GameObject other)
	{
		if( RECEIVE_HIT != null )
			RECEIVE_HIT.Invoke(other);
	}
}
