using UnityEngine;

public class PlayerCollider : GameplayCollider {

	/*
	//------------------------------------
	// CONSTANTS/////////////////////////////////
	//------------------------------------*/
	
	/*
	//------------------------------------
	// PUBLIC VARIABLES /////////////////////////
	//------------------------------------*/
	public Player player_myPlayer;

	/*
	//------------------------------------
	// PRIVATE VARIABLES ////////////////////////
	//------------------------------------*/
	
	/*
	//------------------------------------
	// FUNCTIONS ////////////////////////////////
	//------------------------------------*/
	
	/* CALL ==================================*/
	public override void OnTriggerEnter(Collider collider){
		// A hit goes on only when this collider has a type other than NONE and the other collider
		// has type NONE and belongs to a different master.
		GameplayCollider colliderObject = collider.GetComponent<GameplayCollider>();
		
		// VALID TYPE
		if(enum_type == COLLIDER_TYPE.NONE) {
			return;
		}
		
		// NEED COLLIDER
		if(colliderObject == null) {
			return;
		}
		
		// NEED GAME OBJECT
		if(colliderObject.go_master == null) {
			return;
		}
		
		// SELF COLLISION
		if(colliderObject.go_master == go_master) {
			return;
		}
		
		// OTHER COLLIDER TYPE
		if(colliderObject.enum_type != COLLIDER_TYPE.NONE) {
			return;
		}
		
		// CHECK IF HIT IS VALID FOR COLLIDERS
		if(colliderObject.CheckValidHit(this)){
			// The hit is confirmed on this side before the other side receives it.
			CONFIRM_HIT.Invoke(colliderObject.go_master);
			colliderObject.ReceiveHit(go_master);
		}
	}
	
	/* CALL ==================================*/
	public override bool CheckValidHit(GameplayCollider otherCollider){
		// A missing player or other collider counts as a valid hit. An enemy collider is always
		// valid. Otherwise a pair where neither side is an enemy is refused.
		bool valid = true;
		
		// OBJECTS NULL?
		if(player_myPlayer == null || otherCollider == null) {
			return valid;
		}
		
		// Other is Enemy? Valid
		if(otherCollider.b_isEnemy) {
			return valid;
		}
		
		// Is not player enemy or player?
		if(!otherCollider.b_isEnemy && !b_isEnemy) {
			valid = false;
		}
		
		// CHECK IF COLLISION IS VALID
		if(b_normalResistence && otherCollider.enum_type == COLLIDER_TYPE.HIT_NORMAL) {
			valid = false;
		}
		
		return valid;
	}
}
