/*
 * Runs the placing loop of the tower: a click drops the active block, whose BlockUsed event
 * reaches SpawnNext, which scores, notifies the other managers, raises the height and spawns the
 * next block in the opposite direction, while a miss spawns nothing more. Each block is placed
 * from the previous block's transform and points, so previousBlock is always the block the active
 * one lands on. The constructor needs InputManager and the scene objects it looks up by name,
 * OnReset must set textures, height and speed before OnPlay, and Discard unhooks the click
 * listener.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlockManager : IBlockManager {

	GameObject startingBase;
	GameObject blockPrefab;
	public Renderer towerRenderer;

	public BlockManager ()
	{
		InputManager.instance.clickEvent.AddListener (OnClick);
		previousBlock = startingBase = GameObject.Find("Starting Base");

        // The starting base's y scale is the step added to currentHeight per placed block.
        _BlockHeight = startingBase.transform.localScale.y;



        // Retextured in OnReset through sharedMaterials, so the change reaches every renderer
        // using those materials.
        towerRenderer = GameObject.Find ("Starting Base (1)").GetComponent<Renderer> ();
		blockPrefab = Resources.Load<GameObject>("Block");

	}

	public override void Discard()
	{
		InputManager.instance.clickEvent.RemoveListener (OnClick);
	}



    void OnClick()
    {
        // Only a MOVING block reacts, so clicks when nothing slides, or after the drop, do
        // nothing.
        if (activeBlock != null && activeBlock.GetComponent<Block>().blockState == Block.BlockState.MOVING)
        {
            activeBlock.GetComponent<Block>().SetState(Block.BlockState.FALLING);
        }
    }

	public override void OnPlay()
	{
        SpawnBlock(_isLeft);
	}

    public override void OnRevive()
    {
        SpawnRevive(_isLeft);
    }

	public override void OnReset()
	{
		previousBlock = startingBase;
		// Refreshed because the first spawned block reads these points as previousBlockPoints.
		previousBlock.GetComponent<Block> ().GetPoints ();
		currentHeight = previousBlock.transform.position.y + _BlockHeight;
		activeBlock = null;
		// Textures come from the current character and are reused for every block until the next
		// reset.
		selectedTopLeftTexture = GameManager.instance.currentChar.TopLeftTexture;
		selectedTopRightTexture = GameManager.instance.currentChar.TopRightTexture;
		selectedSideLeftTexture = GameManager.instance.currentChar.SideLeftTexture;
		selectedSideRightTexture = GameManager.instance.currentChar.SideRightTexture;

		blockSpeed = startBlockSpeed;

		towerRenderer.sharedMaterials [1].SetTexture ("_MainTex", selectedSideLeftTexture);
		towerRenderer.sharedMaterials [2].SetTexture ("_MainTex", selectedSideRightTexture);

		startingBase.GetComponent<Renderer> ().materials [0].SetTexture ("_MainTex", selectedTopLeftTexture);
		startingBase.GetComponent<Renderer> ().materials [1].SetTexture ("_MainTex", selectedSideLeftTexture);
		startingBase.GetComponent<Renderer> ().materials [2].SetTexture ("_MainTex", selectedSideRightTexture);

        // Counts consecutive perfect fits toward the growth in SpawnNext.
        perfects = 0;

    }

	void SpawnBlock(bool isLeft)
	{
		// The block just used is disabled and becomes the one the new block lands on.
		if (activeBlock) 
		{	
			activeBlock.GetComponent<Block>().SetState(Block.BlockState.DISABLED);	
			previousBlock = activeBlock;
		}

		prevOffset = previousBlock.GetComponent<TextureScaler> ().GetOffset ();
		activeBlock = GameObject.Instantiate(blockPrefab);
        activeBlock.GetComponent<Block>().PlaceBlock(selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture, currentHeight, previousBlock.transform, previousBlock.GetComponent<Block>().blockPoints, blockSpeed, isLeft);
        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);

        // Flipping after each spawn alternates directions, and means that when SpawnNext runs,
        // _isLeft holds the next block's direction, not that of the block just placed.
        _isLeft = !_isLeft;

        // Speed rises per spawn, shortening each sweep in Block.moveBlock.
        blockSpeed += speedIncreaseRate;

            activeBlock.GetComponent<Block>().BlockUsed.AddListener(SpawnNext);
    }


	void SpawnNext(Block.UsedBlockState usedBlockState, GameObject spawnableArea)
	{
        Block block = activeBlock.GetComponent<Block>();
        // Listeners are removed first so this block's event is handled once.
        block.BlockUsed.RemoveAllListeners();

        // A miss ends the loop: no new block is spawned.
        if (usedBlockState == Block.UsedBlockState.FELL)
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

            if (usedBlockState == Block.UsedBlockState.PERFECT_FIT)
            {
                perfects++;

                // Three perfect fits in a row (a plain fit resets the counter) grow the block
                // below and replace the area with the one GrowLastBlock computes.
                if (perfects >= 3)
                {
                    perfects = 0;
                    spawnableArea = GrowLastBlock(block);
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

            currentHeight += _BlockHeight;

            SpawnBlock(_isLeft);
        }

        // A zero scale from CheckForProp means no strip was wide enough for a prop.
        if (spawnableArea.transform.localScale != Vector3.zero)
        {
            PropSpawner.instance.SpawnProp(spawnableArea);
        }
    }



    GameObject GrowLastBlock(Block actualBlock)
    {
        // The block below gets 1.5 times its x scale and moves a quarter of its old x scale along
        // its local right axis, so one edge stays put: x scale 2 becomes 3 and the center shifts
        // 0.5.
        Vector3 newScale = previousBlock.transform.localScale;
        Vector3 originalScale = newScale;
        newScale.x *= 1.5f;

        Vector3 originalPosition = previousBlock.transform.position;
        Vector3 position;
        // True here means the block just placed moved along x, so its new area is looked up with
        // case 3, otherwise with case 1.
        if (_isLeft)
        {
            position = previousBlock.transform.position - previousBlock.transform.right * originalScale.x/4.0f;
        }
        else
        {
            position = previousBlock.transform.position + previousBlock.transform.right * originalScale.x / 4.0f;
        }

        // The grown geometry is applied only long enough to rebuild points and the prop area, then
        // reverted so iTween animates from the old size to the new one over 0.3 seconds.
        previousBlock.transform.position = position;
        previousBlock.transform.localScale = newScale;

        previousBlock.GetComponent<Block>().GetPoints();

        GameObject propArea;
        if (_isLeft)
        {
            propArea = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints, actualBlock.blockPoints, 3);
        }
        else
        {
            propArea = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints, actualBlock.blockPoints, 1);
        }

        previousBlock.transform.position = originalPosition;
        previousBlock.transform.localScale = originalScale;

        iTween.ScaleTo(previousBlock, newScale, 0.3f);
        iTween.MoveTo(previousBlock, position, 0.3f);

        return propArea;
    }

    void SpawnRevive(bool isLeft)
    {
        // Requires an active block; the revive block is laid on the starting base's x and z at
        // currentHeight while being checked against previousBlock's points.
        activeBlock.GetComponent<Block>().SetState(Block.BlockState.DISABLED);

        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();
        activeBlock = GameObject.Instantiate(blockPrefab);
        activeBlock.GetComponent<Block>().PlaceReviveBlock(selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture, currentHeight, startingBase.transform, previousBlock.GetComponent<Block>().blockPoints, blockSpeed, isLeft);
        activeBlock.name = "ReviveBLock";
        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);

        // Height continues from the revive block, and the next moving block is spawned on it right
        // away.
        currentHeight = activeBlock.transform.position.y + _BlockHeight;
        activeBlock.GetComponent<Block>().GetPoints();
        _isLeft = !_isLeft;

        GemSpawner.instance.OnBlockPlace();
        CameraController.instance.OnBlockPlaced();
        AchievementManager.instance.OnBlockPlaced();
        AchievementManager.instance.OnNotPerfect();

        SpawnBlock(_isLeft);
    }

	/// <returns>The active block points.</returns>
	override public BlockPoints GetActualBlockPoints()
	{
		// Both overrides require an active block.
		return activeBlock.GetComponent<Block> ().blockPoints;
	}

    override public bool ResizeActualBlock()
    {
        return activeBlock.GetComponent<Block>().Resize();
    }

}
