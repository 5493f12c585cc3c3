/*
 * Abstract base for the block managers of each mode. It holds the tower state that other managers
 * read: currentHeight, activeBlock, previousBlock, the side toggle, the perfect count and the
 * block speed. Subclasses implement spawning, reset, revive and Discard.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class IBlockManager 
{
	public class PropEvent : UnityEvent<GameObject>
	{
		
	}
	
	public float currentHeight = 0;
	
	public GameObject activeBlock;
	
	public GameObject previousBlock;
	
	protected Texture selectedTopLeftTexture;
	
	protected Texture selectedTopRightTexture;
	
	protected Texture selectedSideLeftTexture;
	
	protected Texture selectedSideRightTexture;
	
	protected bool _isLeft = false;
	
	protected int perfects = 0;
	
	public PropEvent PropSpaceAvailable = new PropEvent();
	
	public abstract BlockPoints GetActualBlockPoints();
	
	public abstract bool ResizeActualBlock();
	
	public abstract void Discard();
	/// <summary>
	/// FlipBlockManager restores blockSpeed from this value on reset.
	/// </summary>
	public float startBlockSpeed = 0.5f;
	protected float _BlockHeight = 0.5f;
	protected Vector2 prevOffset = Vector2.zero;
	protected float blockSpeed = 0.5f;
	public float speedIncreaseRate = 0.003f;

	public abstract void OnPlay();
	
	public abstract void OnReset();
	
	public abstract void OnRevive();
}
