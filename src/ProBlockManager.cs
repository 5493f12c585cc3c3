/*
 * Runs the stacking loop for ProBlock blocks: a click drops the sliding block, the block reports
 * its verdict, and the manager scores it and spawns the next block on the other side at a higher
 * speed. activeBlock is the block in play and previousBlock the one under it; SpawnBlock moves the
 * former into the latter before creating a new block. Each block's BlockUsed is wired to
 * SpawnNext, which removes it after one call. Three perfect fits in a row widen the block below
 * and can yield a prop area, while a fit that is neither perfect nor a miss ends the game.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProBlockManager : IBlockManager
{
    private GameObject startingBase;
    private GameObject blockPrefab;
    public Renderer towerRenderer;

    /// <summary>
    /// Scene objects are found by name and the prefab is loaded from Resources; the block height
    /// comes from the base's y scale.
    /// </summary>
    public ProBlockManager()
    {
        InputManager.instance.clickEvent.AddListener(OnClick);
        previousBlock = startingBase = GameObject.Find("Starting Base");
        _BlockHeight = startingBase.transform.localScale.y;
        towerRenderer = GameObject.Find("Starting Base (1)").GetComponent<Renderer>();
        blockPrefab = Resources.Load<GameObject>("ProBlock");
    }

    /// <summary>
    /// Without this, the click listener stays attached and a discarded manager would keep dropping
    /// blocks.
    /// </summary>
    public override void Discard()
    {
        InputManager.instance.clickEvent.RemoveListener(OnClick);
    }

    public void OnClick()
    {
        // Clicks only count while the block slides; once dropped it is no longer MOVING, so
        // further clicks do nothing until the next spawn.
        if (activeBlock != null && activeBlock.GetComponent<ProBlock>().blockState == ProBlock.BlockState.MOVING)
        {
            activeBlock.GetComponent<ProBlock>().SetState(ProBlock.BlockState.FALLING);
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
        previousBlock.GetComponent<ProBlock>().GetPoints();
        // The first new block goes one block height above the starting base.
        currentHeight = previousBlock.transform.position.y + _BlockHeight;
        activeBlock = null;
        selectedTopLeftTexture = GameManager.instance.currentChar.TopLeftTexture;
        selectedTopRightTexture = GameManager.instance.currentChar.TopRightTexture;
        selectedSideLeftTexture = GameManager.instance.currentChar.SideLeftTexture;
        selectedSideRightTexture = GameManager.instance.currentChar.SideRightTexture;
        blockSpeed = startBlockSpeed;
        // sharedMaterials changes the material assets themselves, so every renderer using them
        // shows the new textures.
        towerRenderer.sharedMaterials[1].SetTexture("_MainTex", selectedSideLeftTexture);
        towerRenderer.sharedMaterials[2].SetTexture("_MainTex", selectedSideRightTexture);
        startingBase.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", selectedTopLeftTexture);
        startingBase.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", selectedSideLeftTexture);
        startingBase.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", selectedSideRightTexture);
        perfects = 0;
    }

    /// <summary>
    /// Spawns block instance
    /// </summary>
    /// <param name="isLeft"></param>
    private void SpawnBlock(bool isLeft)
    {
        // The current block is frozen and becomes the base for the new one.
        if (activeBlock)
        {
            activeBlock.GetComponent<ProBlock>().SetState(ProBlock.BlockState.DISABLED);
            previousBlock = activeBlock;
        }
        // The new block continues the texture offset of the block it sits on.
        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();
        activeBlock = Object.Instantiate(blockPrefab);
        Debug.Log(selectedTopLeftTexture);
        activeBlock.GetComponent<ProBlock>().PlaceBlock(selectedTopLeftTexture, selectedTopRightTexture, selectedSideLeftTexture, selectedSideRightTexture, currentHeight, previousBlock.transform, previousBlock.GetComponent<ProBlock>().blockPoints, blockSpeed, isLeft);
        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);
        // Every spawn flips the side and raises the speed by speedIncreaseRate.
        _isLeft = !_isLeft;
        blockSpeed += speedIncreaseRate;
        activeBlock.GetComponent<ProBlock>().BlockUsed.AddListener(SpawnNext);
    }


    private void SpawnNext(ProBlock.UsedBlockState usedBlockState, GameObject spawnableArea)
    {
        ProBlock pbActiveBlock = activeBlock.GetComponent<ProBlock>();
        // Listeners are cleared so this block cannot trigger a second spawn.
        pbActiveBlock.BlockUsed.RemoveAllListeners();

        if (usedBlockState == ProBlock.UsedBlockState.FELL)
        {
            perfects = 0;
            CameraController.instance.OnBlockFell();
        }
        else
        {
            GameManager.instance.AddScore();
            CameraController.instance.OnBlockPlaced();
            GemSpawner.instance.OnBlockPlace();
            if (usedBlockState == ProBlock.UsedBlockState.PERFECT_FIT)
            {
                perfects++;
                if (perfects >= 3)
                {
                    perfects = 0;
                    // Every third perfect in a row widens the block below, and the gap it leaves
                    // becomes the prop area instead of the block's own; this must run before
                    // SpawnBlock reassigns previousBlock.
                    spawnableArea = GrowLastBlock(pbActiveBlock);
                }
                AudioManager.instance.OnBlockPerfect();
                CameraController.instance.OnBlockPlaced();
                ComboManager.instance.OnPerfect();
                AchievementManager.instance.OnPerfect();
                AchievementManager.instance.OnBlockPlaced();
            }
            else
            {
                // A landing that is neither perfect nor a miss ends the run, with no next block
                // and no prop.
                GameManager.instance.GameOver();
                ComboManager.instance.OnNotPerfect();
                AchievementManager.instance.OnNotPerfect();
                return;
            }
            currentHeight += _BlockHeight;
            SpawnBlock(_isLeft);
        }

        // A prop is spawned whenever the area has a non-zero scale, after a miss as well.
        if (spawnableArea.transform.localScale != Vector3.zero)
        {
            PropSpawner.instance.SpawnProp(spawnableArea);
        }
    }

    private GameObject GrowLastBlock(ProBlock actualBlock)
    {
        //Create 2 new vectors because with only 1 the variables would be shared between both vectors
        Vector3 lastBlockScale = previousBlock.transform.localScale;
        Vector3 beforeStepScale = lastBlockScale;
        // Widening by 1.5 along local x while shifting the centre by a quarter of the old width
        // keeps one face fixed: with width 3, edges at ±1.5 become -3 and +1.5 in the left case.
        lastBlockScale.x *= 1.5f;
        //aux variables to avoid wrong calcs
        Vector3 beforeStepPosition = previousBlock.transform.position;
        Vector3 lastBlockPosition;
        if (_isLeft)
        {
            lastBlockPosition = previousBlock.transform.position - previousBlock.transform.right * beforeStepScale.x / 4;
        }
        else
        {
            lastBlockPosition = previousBlock.transform.position + previousBlock.transform.right * beforeStepScale.x / 4;
        }
        //sets new values for last block to run calcs
        previousBlock.transform.position = lastBlockPosition;
        previousBlock.transform.localScale = lastBlockScale;
        //gets points of scaled block
        previousBlock.GetComponent<ProBlock>().GetPoints();
        GameObject propArea;
        //calcs the sapwnable area based on scaled previous block
        if (_isLeft)
        {
            propArea = actualBlock.CheckForProp(previousBlock.GetComponent<ProBlock>().blockPoints, actualBlock.blockPoints, 3);
        }
        else
        {
            propArea = actualBlock.CheckForProp(previousBlock.GetComponent<ProBlock>().blockPoints, actualBlock.blockPoints);
        }
        //Resets the values to the previous block and scales it back gently
        previousBlock.transform.position = beforeStepPosition;
        previousBlock.transform.localScale = beforeStepScale;
        iTween.ScaleTo(previousBlock, lastBlockScale, .3f);
        iTween.MoveTo(previousBlock, lastBlockPosition, .3f);

        return propArea;
    }

    private void SpawnRevive(bool isLeft)
    {
        // Reuses the hidden active block, puts it at currentHeight above the base and keeps it
        // kinematic; SpawnBlock then makes it previousBlock and spawns a fresh sliding block above
        // it.
        activeBlock.SetActive(true);
        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();
        activeBlock.name = "ReviveBLock";
        if (this._isLeft)
        {
            activeBlock.transform.localEulerAngles = Vector3.up * 90;
        }
        if (!this._isLeft)
        {
            activeBlock.transform.localEulerAngles = Vector3.zero;
        }
        
        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);
        activeBlock.transform.position = startingBase.transform.position + Vector3.up * currentHeight;
        activeBlock.GetComponent<Rigidbody>().isKinematic = true;

        // The height for the next block is taken from the revived block's actual position.
        currentHeight = activeBlock.transform.position.y + _BlockHeight;

        activeBlock.GetComponent<ProBlock>().GetPoints();
        AchievementManager.instance.OnBlockPlaced();
        CameraController.instance.OnBlockPlaced();
        SpawnBlock(_isLeft);
    }



    /// <summary>
    /// Both delegates need an active block; activeBlock is null after OnReset until a block is
    /// spawned.
    /// </summary>
    public override BlockPoints GetActualBlockPoints()
    {
        return activeBlock.GetComponent<ProBlock>().blockPoints;
    }

    public override bool ResizeActualBlock()
    {
        return activeBlock.GetComponent<ProBlock>().Resize();
    }
}
