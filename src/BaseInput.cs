using UnityEngine;

/// <summary>
/// Base of every input source. Each frame it keeps the last frame's holdings for the edges, then
/// lets the subclass write the new ones in CustomUpdate.
/// </summary>
public class BaseInput : MonoBehaviour
{
	public GamePlayInputs GenericInput = new GamePlayInputs();

	private bool b_disabledInput;

	void Update()
	{
		if( GenericInput != null )
			GenericInput.KeepLastFrame();

		CustomUpdate();
	}

	/// <summary>
	/// A disabled input holds nothing; subclasses write their holdings after calling this.
	/// </summary>
	public virtual void CustomUpdate()
	{
		if( b_disabledInput && GenericInput != null )
			GenericInput.ReleaseAll();
	}

	public bool GetDisabledInput()
	{
		return b_disabledInput;
	}

	public void EnableInput()
	{
		b_disabledInput = false;
	}

	public void DisableInput()
	{
		b_disabledInput = true;
	}
}
