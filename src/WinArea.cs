/*
 * Ends the level when the Player's own gameplay collider enters this trigger, calling ReachEnd on
 * that Player.
 */
using UnityEngine;

public class WinArea : MonoBehaviour {

	public Player player_player;
	// Use this for initialization
	void Start () {
		if(player_player == null)
			player_player = GameObject.FindObjectOfType<Player>();
	}
	
	public void OnTriggerEnter (Collider collider) {
		GameplayCollider gameCollider = collider.GetComponent<GameplayCollider>();

		if(gameCollider == null)
			return;

		if(gameCollider.go_master == null)
			return;

		if(gameCollider.enum_type != GameplayCollider.COLLIDER_TYPE.PLAYER)
			return;

		// The lookup is repeated here in case no Player existed yet when Start ran.
		if(player_player == null)
			player_player = GameObject.FindObjectOfType<Player>();

		if(player_player == null)
			return;

		// A PLAYER-typed collider counts only when its owner is this Player.
		if(gameCollider.go_master == player_player.gameObject )
		{
			player_player.ReachEnd();
		}
	}
}
