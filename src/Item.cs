/*
 * A collectible that, when a Player's collider enters its trigger, hands itself to that Player and
 * plays the pickup particle and animation. It then stays inert until GameController reports a
 * reset, at which point Reset restores the idle animation and re-arms it.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	[Header("Setup")]
	public ParticleSystem particle_getItem;

	public tk2dSpriteAnimator sprAnim_animator;
	public string str_inActionAnim;
	public string str_getItemAnim;


	private bool b_makeReset;
	private bool b_validItem;

	void Start () {
		Reset ();
	}

	// Update is called once per frame
	void Update () {
		if(GameController.MakeReset() && b_makeReset)
		Reset ();
	}

	public void GetItem()
	{
		if(particle_getItem != null)
			particle_getItem.Play();

		if(sprAnim_animator != null)
			sprAnim_animator.Play(str_getItemAnim);

		b_makeReset = true;
		b_validItem = false;
	}

	public void Reset()
	{
		if(sprAnim_animator != null)
			sprAnim_animator.Play(str_inActionAnim);
		
		b_makeReset = false;
		b_validItem = true;
	}

	public void OnTriggerEnter(Collider collider)
	{
		// Already collected; further touches are ignored until Reset runs.
		if(!b_validItem)
			return;


		Player player =  collider.GetComponent <Player>();

		if(player == null)
			return;

		player.GetItem(this);
		GetItem();
	}

}
