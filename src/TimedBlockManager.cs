/*
 * Runs the timed stacking mode. It spawns a moving block above the previous one and drops it on a
 * click. On the block's BlockUsed event it scores the drop, rewards perfect drops and spawns the
 * next block one block height higher. State inherited from IBlockManager, such as activeBlock,
 * previousBlock, currentHeight, _isLeft, blockSpeed and perfects, carries over between calls, and
 * the side flips with each spawn. Spawning reads the textures, height and speed that OnReset sets.
 * Discard removes the click listener that the constructor adds.
 */
using UnityEngine;

public class TimedBlockManager : IBlockManager{

	private GameObject startingBase;
	private GameObject blockPrefab;
	public Renderer towerRenderer;

	/// <summary>
	/// Scene objects named "Starting Base" and "Starting Base (1)", and a Resources prefab named
	/// "Block", must exist when this runs. Block height comes from the base's y scale.
	/// </summary>
	public TimedBlockManager()
    {
        InputManager.instance.clickEvent.AddListener(OnClick);

        previousBlock = startingBase = GameObject.Find("Starting Base");

        _BlockHeight = startingBase.transform.localScale.y;

        towerRenderer = GameObject.Find("Starting Base (1)").GetComponent<Renderer>();

        blockPrefab = Resources.Load<GameObject>("Block");

        startBlockSpeed = 0.9f;
    }

    public override void Discard()
    {
        InputManager.instance.clickEvent.RemoveListener(OnClick);
    }

    private void OnClick()
	{
		// Only a block in the MOVING state is dropped, so clicks with no block, or while one is
		// falling, do nothing.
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
        // GetPoints is called on the base before its blockPoints are handed to the first
        // PlaceBlock.
        previousBlock.GetComponent<Block>().GetPoints();

        currentHeight = previousBlock.transform.position.y + _BlockHeight;

        activeBlock = null;

        selectedTopLeftTexture = GameManager.instance.currentChar.TopLeftTexture;
        selectedTopRightTexture = GameManager.instance.currentChar.TopRightTexture;
        selectedSideLeftTexture = GameManager.instance.currentChar.SideLeftTexture;
        selectedSideRightTexture = GameManager.instance.currentChar.SideRightTexture;

        blockSpeed = startBlockSpeed;
        // sharedMaterials changes the material assets themselves, so every renderer using them
        // shows the new side textures. The base's .materials calls change only its own copies.
        towerRenderer.sharedMaterials[1].SetTexture("_MainTex", selectedSideLeftTexture);
        towerRenderer.sharedMaterials[2].SetTexture("_MainTex", selectedSideRightTexture);

        startingBase.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", selectedTopLeftTexture);
        startingBase.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", selectedSideLeftTexture);
        startingBase.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", selectedSideRightTexture);

        perfects = 0;
    }

    private void SpawnBlock(bool isLeft)
	{
        // The block that just landed becomes previousBlock and is set to DISABLED, so later clicks
        // leave it alone.
        if (activeBlock)
        {
            activeBlock.GetComponent<Block>().SetState(Block.BlockState.DISABLED);
            previousBlock = activeBlock;
        }

        // The new block's TextureScaler starts from the previous block's top offset.
        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();

        activeBlock = GameObject.Instantiate(blockPrefab);

        activeBlock.GetComponent<Block>().PlaceBlock(selectedTopLeftTexture, 
            selectedTopRightTexture, 
            selectedSideLeftTexture, 
            selectedSideRightTexture, 
            currentHeight, 
            previousBlock.transform, 
            previousBlock.GetComponent<Block>().blockPoints, 
            blockSpeed, 
            isLeft);

        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);

		// After this flip, _isLeft holds the side of the next spawn, not of the block just
		// spawned.
		_isLeft = !_isLeft;

        // Speed rises with each spawn: 0.9, then 0.9 plus speedIncreaseRate, and so on.
        blockSpeed += speedIncreaseRate;

        // SpawnNext removes every BlockUsed listener first, so it handles each block only once.
        activeBlock.GetComponent<Block>().BlockUsed.AddListener(SpawnNext);
    }

    private void SpawnNext(Block.UsedBlockState usedBlockState, GameObject spawnableArea)
    {
        Block actualBlock = activeBlock.GetComponent<Block>();

        // Listeners are cleared before SpawnBlock below replaces activeBlock.
        actualBlock.BlockUsed.RemoveAllListeners();

        // A block that fell scores nothing, and this branch spawns no new block.
        if(usedBlockState == Block.UsedBlockState.FELL)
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

            if(usedBlockState == Block.UsedBlockState.PERFECT_FIT)
            {
                perfects++;
                // Every third perfect drop in a row resets the count and widens the last block, and
                // the grown area then becomes the prop area.
                if (perfects >= 3)
                {
                    perfects = 0;
                    spawnableArea = GrowLastBlock(actualBlock);
                }
                
                AudioManager.instance.OnBlockPerfect();
                CameraController.instance.OnBlockPlaced();
                ComboManager.instance.OnPerfect();

                AchievementManager.instance.OnPerfect();

                ((TimedGameManager)(GameManager.instance)).OnPerfect();
            }
            else
            {
                perfects = 0;
                AudioManager.instance.OnBlockNotPerfect();
                ComboManager.instance.OnNotPerfect();

                AchievementManager.instance.OnNotPerfect();

                ((TimedGameManager)(GameManager.instance)).OnNotPerfect();
            }

            // The height is raised before spawning, so the next block starts one level above the
            // one just placed.
            currentHeight += _BlockHeight;

            //Instantly spawn next block
            SpawnBlock(_isLeft);
        }

        // The area's zero-scale test runs for fallen blocks as well as placed ones.
        if(spawnableArea.transform.localScale != Vector3.zero)
        {
            PropSpawner.instance.SpawnProp(spawnableArea);
        }
    }

    /// <summary>
    /// Widens the block below the one just placed to 1.5 times its x scale and shifts it by a
    /// quarter of its old width, so one edge stays put. A width of 2 centred at 0 becomes 3 wide
    /// centred at -0.5 or +0.5. The final size and position are applied briefly so GetPoints and
    /// CheckForProp see the grown block. They are then restored, so the 0.3 s tweens run from the
    /// old shape.
    /// </summary>
    private GameObject GrowLastBlock(Block actualBlock)
    {
        Vector3 growedSize = previousBlock.transform.localScale;
        Vector3 baseSize = growedSize;

        growedSize.x *= 1.5f;

        Vector3 initPosition = previousBlock.transform.position;
        Vector3 finalPosition = Vector3.zero;
        // _isLeft was already flipped after the active block spawned, so it points to the opposite
        // side of that block.
        if (_isLeft)
        {
            finalPosition = previousBlock.transform.position - previousBlock.transform.right * baseSize.x / 4;
        }
        else
        {
            finalPosition = previousBlock.transform.position + previousBlock.transform.right * baseSize.x / 4;
        }

        //aux block 1.5x bigger
        previousBlock.transform.position = finalPosition;
        previousBlock.transform.localScale = growedSize;
        previousBlock.GetComponent<Block>().GetPoints();

        GameObject propZone;
        if (_isLeft)
        {
            propZone = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints, actualBlock.blockPoints, 3);
        }
        else
        {
            propZone = actualBlock.CheckForProp(previousBlock.GetComponent<Block>().blockPoints, actualBlock.blockPoints, 1);
        }

        previousBlock.transform.position = initPosition;
        previousBlock.transform.localScale = baseSize;

        iTween.ScaleTo(previousBlock, growedSize, 0.3f);
        iTween.MoveTo(previousBlock, finalPosition, 0.3f);

        return propZone;
    }

    /// <summary>
    /// Places a revive block against the starting base, using the last block's points. Its height
    /// sets currentHeight. It then counts as a placed, non-perfect block, and SpawnBlock makes it
    /// previousBlock and spawns a moving block. _isLeft flips twice along the way.
    /// </summary>
    private void SpawnRevive(bool isLeft)
    {
        if (activeBlock != null)
        {
            activeBlock.GetComponent<Block>().SetState(Block.BlockState.DISABLED);
        }

        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();

        activeBlock = GameObject.Instantiate(blockPrefab);

        activeBlock.GetComponent<Block>().PlaceReviveBlock(selectedTopLeftTexture, 
            selectedTopRightTexture, 
            selectedSideLeftTexture, 
            selectedSideRightTexture, 
            currentHeight, 
            startingBase.transform,
            previousBlock.GetComponent<Block>().blockPoints, 
            blockSpeed, 
            isLeft);

        activeBlock.name = "ReviveBLock";

        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);

        currentHeight = activeBlock.transform.position.y + _BlockHeight;

        activeBlock.GetComponent<Block>().GetPoints();

        _isLeft = !_isLeft;

        GemSpawner.instance.OnBlockPlace();

        CameraController.instance.OnBlockPlaced();

        AchievementManager.instance.OnBlockPlaced();
        AchievementManager.instance.OnNotPerfect();

        SpawnBlock(_isLeft);
    }

    /// <summary>
    /// Needs an active block.
    /// </summary>
    public override BlockPoints GetActualBlockPoints()
    {
        return activeBlock.GetComponent<Block>().blockPoints;
    }

    public override bool ResizeActualBlock()
    {
        return activeBlock.GetComponent<Block>().Resize();
    }

    /// <summary>
    /// Once Unity has destroyed the block, activeBlock compares equal to null, so OnClick ignores
    /// clicks.
    /// </summary>
    public void OnTimedOut()
    {
        GameObject.Destroy(activeBlock);
    }
}
