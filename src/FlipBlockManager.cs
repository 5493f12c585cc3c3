/*
 * Runs the flip-mode tower. A click stops the moving block, and the block reports back through
 * BlockUsed. SpawnNext turns that report into scoring, camera, combo, audio and achievement calls,
 * then spawns the next block. Blocks alternate sides and each spawn raises blockSpeed. Any nonzero
 * spawnable area goes to PropSpawner. Discard must be called to drop the click listener.
 */
using UnityEngine;

public class FlipBlockManager : IBlockManager
{
	private GameObject startingBase;
	private GameObject blockPrefab;

	public Renderer towerRenderer;

	public FlipBlockManager():base()
	{
		// InputManager.instance and its clickEvent must already exist here, so InputManager's
		// Awake has to run before the game manager that constructs this.
		InputManager.instance.clickEvent.AddListener(OnClick);

		previousBlock = startingBase = GameObject.Find("Starting Base");
		_BlockHeight = startingBase.transform.localScale.y;
		towerRenderer = GameObject.Find ("Starting Base (1)").GetComponent<Renderer> ();
		blockPrefab = Resources.Load<GameObject>("FlipBlock");
	}

	public override void Discard ()
	{
		InputManager.instance.clickEvent.RemoveListener(OnClick);
	}

	private void OnClick()
	{
		// Only a MOVING block reacts, so clicks during its animation do nothing.
		if(activeBlock != null && activeBlock.GetComponent<FlipBlock>().blockState == FlipBlock.BlockState.MOVING)
		{
			activeBlock.GetComponent<FlipBlock>().SetState(FlipBlock.BlockState.ANIMATION);
		}
	}

	public override void OnPlay()
	{
		SpawnBlock (_isLeft);
	}

	public override void OnRevive()
	{
		SpawnRevive(_isLeft);
	}

	public override void OnReset()
	{
		previousBlock = startingBase;
		// The starting base's points are refreshed because the first spawned block is placed
		// against them.
		previousBlock.GetComponent<FlipBlock>().GetPoints();
		currentHeight = previousBlock.transform.position.y+_BlockHeight;
		activeBlock = null;

		selectedTopLeftTexture = GameManager.instance.currentChar.TopLeftTexture;
		selectedTopRightTexture = GameManager.instance.currentChar.TopRightTexture;
		selectedSideLeftTexture = GameManager.instance.currentChar.SideLeftTexture;
		selectedSideRightTexture = GameManager.instance.currentChar.SideRightTexture;
		blockSpeed = startBlockSpeed;
		// sharedMaterials edits the tower's shared material assets, while materials on the base
		// works on its own instances.
		towerRenderer.sharedMaterials[1].SetTexture("_MainTex",selectedSideLeftTexture);
		towerRenderer.sharedMaterials[2].SetTexture("_MainTex",selectedSideRightTexture);
		startingBase.GetComponent<Renderer>().materials[0].SetTexture("_MainTex",selectedTopLeftTexture);
		startingBase.GetComponent<Renderer>().materials[1].SetTexture("_MainTex",selectedSideLeftTexture);
		startingBase.GetComponent<Renderer>().materials[2].SetTexture("_MainTex",selectedSideRightTexture);
		perfects = 0;
	}

	private void SpawnBlock(bool isLeft)
	{
		if(activeBlock)
		{
			activeBlock.GetComponent<FlipBlock>().SetState(FlipBlock.BlockState.DISABLED);
			previousBlock = activeBlock;
		}
		// The previous block's texture offset is passed on to the new block's TextureScaler.
		prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();

		activeBlock = GameObject.Instantiate(blockPrefab);
		activeBlock.GetComponent<FlipBlock>().PlaceBlock(previousBlock.transform,previousBlock.GetComponent<FlipBlock>().blockPoints,blockSpeed,_isLeft);
		activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x,prevOffset.y,isLeft);
		_isLeft = !_isLeft;
		// Speed grows linearly with each block. Starting from 0.5 at the default rate of 0.003,
		// the hundredth spawn moves at about 0.8.
		blockSpeed +=  speedIncreaseRate;
		activeBlock.GetComponent<FlipBlock>().BlockUsed.AddListener(SpawnNext);
	}

	private void SpawnNext(FlipBlock.UsedBlockState usedBlockState, GameObject spawnableArea)
	{
		FlipBlock actualBlock = activeBlock.GetComponent<FlipBlock>();
		// Clearing the listeners first keeps this block from calling SpawnNext a second time.
		actualBlock.BlockUsed.RemoveAllListeners();

		// A fall spawns no new block here, and CameraController decides between zooming out and
		// game over.
		if(usedBlockState == FlipBlock.UsedBlockState.FELL)
		{
			CameraController.instance.OnBlockFell();
			ComboManager.instance.OnNotPerfect();
		}	
		else
		{
			GameManager.instance.AddScore();
			CameraController.instance.OnBlockPlaced();
			GemSpawner.instance.OnBlockPlace();
			AchievementManager.instance.OnBlockPlaced();

			if(usedBlockState==FlipBlock.UsedBlockState.PERFECT_FIT)
			{
				perfects++;
				// Every third perfect in a row widens the block below.
				if(perfects>=3)
				{
					perfects = 0;
					spawnableArea = GrowLastBlock(actualBlock);
				}
				AudioManager.instance.OnBlockPerfect();
				CameraController.instance.OnBlockPlaced();
				ComboManager.instance.OnPerfect();
				AchievementManager.instance.OnPerfect();
			}
			else
			{
				perfects = 0;
				AudioManager.instance.OnBlockNotPerfect();
				ComboManager.instance.OnNotPerfect();
				AchievementManager.instance.OnNotPerfect();
			}
			currentHeight +=_BlockHeight;

			SpawnBlock (_isLeft);
		}

		// Props are offered for both outcomes and are skipped when the area's scale is zero.
		if(spawnableArea.transform.localScale != Vector3.zero)
		{
			PropSpawner.instance.SpawnProp(spawnableArea);
		}
	}

	private GameObject GrowLastBlock(FlipBlock actualBlock)
	{
		Vector3 newLocalScale = previousBlock.transform.localScale;
		Vector3 prevLocalScale = newLocalScale;
		newLocalScale.x*=1.5f;
		Vector3 prevPos = previousBlock.transform.position;
		Vector3 newPos;
		
		// SpawnBlock has already flipped _isLeft for the next block, so this picks the side
		// opposite the landed block's. Widening by half while shifting a quarter of the old width
		// keeps one edge fixed. Width 2 becomes 3 and the centre moves 0.5, so the other edge
		// extends by 1.
		if(_isLeft)
		{
			newPos = previousBlock.transform.position-(previousBlock.transform.right*prevLocalScale.x/4.0f);
		}
		else
		{
			newPos = previousBlock.transform.position+(previousBlock.transform.right*prevLocalScale.x/4.0f);
		}
		// The grown transform is applied only long enough to refresh points and run CheckForProp.
		// It is then restored so the tweens animate from the old shape over 0.3s.
		previousBlock.transform.position = newPos;
		previousBlock.transform.localScale = newLocalScale;
		previousBlock.GetComponent<FlipBlock>().GetPoints();
		GameObject returnSpace;
		
		
		if(_isLeft)
		{
			returnSpace = actualBlock.CheckForProp(previousBlock.GetComponent<FlipBlock>().blockPoints, actualBlock.blockPoints,3);
		}
		else
		{
			returnSpace = actualBlock.CheckForProp(previousBlock.GetComponent<FlipBlock>().blockPoints, actualBlock.blockPoints,1);
		}
		previousBlock.transform.position = prevPos;
		previousBlock.transform.localScale = prevLocalScale;
		iTween.ScaleTo(previousBlock,newLocalScale,0.3f);
		iTween.MoveTo(previousBlock,newPos,0.3f);
		return returnSpace;
		
	}

	private void SpawnRevive(bool isLeft)
	{
		// Needs the failed block still in activeBlock. That block is disabled, and a revive block
		// is placed at currentHeight over the starting base.
		activeBlock.GetComponent<FlipBlock>().SetState(FlipBlock.BlockState.DISABLED);
		prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();
		activeBlock = GameObject.Instantiate(blockPrefab);
		activeBlock.GetComponent<FlipBlock>().PlaceReviveBlock(currentHeight,startingBase.transform,previousBlock.GetComponent<FlipBlock>().blockPoints,blockSpeed,isLeft);
		activeBlock.name = "ReviveBLock";
		activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x,prevOffset.y,isLeft);
		// The height comes from where the revive block actually sits, and SpawnBlock then promotes
		// that block to previousBlock.
		currentHeight = activeBlock.transform.position.y+_BlockHeight;
		activeBlock.GetComponent<FlipBlock>().GetPoints();
		_isLeft = !_isLeft;
		GemSpawner.instance.OnBlockPlace();
		CameraController.instance.OnBlockPlaced();
		AchievementManager.instance.OnBlockPlaced();
		AchievementManager.instance.OnNotPerfect();
		SpawnBlock(_isLeft);
	}

	public override BlockPoints GetActualBlockPoints()
	{
		return activeBlock.GetComponent<FlipBlock>().blockPoints;
	}

	public override bool ResizeActualBlock()
	{
		return activeBlock.GetComponent<FlipBlock>().Resize();
	}
}
