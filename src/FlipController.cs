/*
 * Runs the flip-stacking loop: a tap swings the current block half a turn about a hinge on the
 * previous block's edge, and the block's BlockUsed event then reports FELL, PERFECT_FIT or another
 * landing state. Update drives the swing through CheckRotation and SetToFall. SpawnNext handles
 * the report: it scores the landing, moves the camera and calls SpawnBlock for the next block,
 * which alternates the hinge side each time. A fall instead zooms the camera out when the tower is
 * tall and schedules die, which calls reset and play to start again from startingBase. Combo, gem
 * and arrow effects follow the perfect-fit streak.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FlipController : MonoBehaviour
{
    [HideInInspector]
    public bool playing;

    public float initOrtoSize = 5.8f;
    public float startBlockSpeed = 0.5f;
    /// <summary>
    /// Added to blockSpeed once per spawned block; reset puts blockSpeed back to startBlockSpeed.
    /// </summary>
    public float speedIncreaseRate = 0.003f;

    private float blockSpeed = 0.5f;

    public Camera MainCamera;
    public FlipBlock blockPrefab;

    public FlipBlock startingBase;
    private FlipBlock activeBlock;
    private FlipBlock previousBlock;
    private int placedBlocks = 0;
    /// <summary>
    /// SpawnBlock sets this to the previous block's centre height minus half of _BlockHeight, and
    /// SpawnNext uses it for camera targets.
    /// </summary>
    private float currentHeight;
    private bool blockFell = false;
    private bool firstBlock = true;
    /// <summary>
    /// Flipped after every spawn, so it always describes the block about to be spawned: true hinges
    /// on the previous block's +x edge and rotates about world -X, false hinges on the +z edge and
    /// rotates about world Z.
    /// </summary>
    public bool _isLeft = false;
    /// <summary>
    /// Counts consecutive perfect fits; any other landing or a reset clears it. It selects the
    /// combo sprite and the arrow stages.
    /// </summary>
    private int perfectStreak = 0;

    /// <summary>
    /// Unity cannot serialize a generic UnityEvent&lt;T&gt; field directly, so a concrete subclass
    /// is declared for the inspector.
    /// </summary>
    public class PropEvent : UnityEvent<GameObject> { }
    /// <summary>
    /// Raised at the end of SpawnNext when the area object it holds has a non-zero scale.
    /// </summary>
    public PropEvent PropSpaceAvailable = new PropEvent();
    public UnityEvent OnReset = new UnityEvent();

    private List<GameObject> blocksToRemove;
    private SmoothMoveTo smoothMoveTo;

    private Vector3 camStartPos;
    private Vector3 blockPosDiff = Vector3.one;

    public ArrowEffect _arrowEffect;

    private bool resized = false;
    private bool brokeHighscore = false;
    private int firstResetAmount = 0;

    private Vector2 prevOffset = Vector2.zero;
    /// <summary>
    /// Awake overwrites this with startingBase's Y scale. It is the height step for camera targets
    /// and for the pivot offset.
    /// </summary>
    private float _BlockHeight = 0.5f;

    [Header("Combo")]
    public Animator comboAnim;
    public SpriteRenderer ComboMul;
    public Sprite[] comboNumbs;

    [Header("Gem")]
    public Animator gemAnim;
    public Animator worker;
    public Animator gemLabel;
    public Sprite oneGem;
    public Sprite twoGem;

    /// <summary>
    /// Cleared by an imperfect landing and by reset, so only every third perfect fit in a row grows
    /// the lower block.
    /// </summary>
    private byte perfects = 0;

    /**********Making Flip*****************/
    private bool rotate = false;
    public float speed;
    /// <summary>
    /// The active block is parented to this transform, and speed is its rotation rate in degrees
    /// per second.
    /// </summary>
    public Transform pivotTransform;



    void Awake()
    {
        smoothMoveTo = MainCamera.GetComponent<SmoothMoveTo>();

        camStartPos = MainCamera.transform.position;
        // Read before any reset rescales startingBase, so a later reset does not change it.
        _BlockHeight = startingBase.transform.localScale.y;
    }

    // Use this for initialization
    public void Start()
    {
        play();
    }

    private void play()
    {
        playing = true;

        blocksToRemove = new List<GameObject>();

        // blocksToRemove is replaced on every play, so blocks added before a restart are not kept.
        SpawnBlock(_isLeft);
    }

    /// <summary>
    /// Restores scoring, speed, streak and camera state. reset itself destroys no blocks; OnReset
    /// at the end is the hook for listeners. Setting firstBlock makes the next SpawnBlock hinge on
    /// startingBase again.
    /// </summary>
    private void reset()
    {
        playing = false;

        firstBlock = true;

        placedBlocks = 0;
        currentHeight = 0f;
        blockFell = false;
        perfectStreak = 0;
        perfects = 0;

        this.blockSpeed = startBlockSpeed;

        MainCamera.transform.position = camStartPos;
        MainCamera.orthographicSize = initOrtoSize;

        //Flip
        rotate = false;
        brokeHighscore = false;
        prevOffset = Vector2.zero;
        if (firstResetAmount <= 1)
        {
            MainCamera.GetComponent<WeatherRandomizer>().ChangeWeather();
        }
        else
        {
            MainCamera.GetComponent<WeatherRandomizer>().ChangeWeather();
        }
        firstResetAmount++;

        // The base is restored to fixed dimensions because GrowLastBlock may have widened it
        // during the previous run.
        startingBase.transform.localScale = new Vector3(3,0.75f,3);       
        startingBase.transform.position = Vector3.zero;

        // With false here, the first block after a reset always uses the +z hinge.
        _isLeft = false;
        OnReset.Invoke();
    }

    private void revive()
    {
        playing = true;

        MainCamera.orthographicSize = initOrtoSize;
        SpawnRevive(_isLeft);       
    }

    private void switchSound(bool state)
    {

    }

    /// <summary>
    /// Called by name through Invoke in InvokeDie, so renaming it silently breaks the delayed
    /// restart.
    /// </summary>
    public void die()
    {
        playing = false;
        reset();
        play();
    }

    public void takeScreenShot()
    {
        // A fixed file name means each capture overwrites the last one.
        Application.CaptureScreenshot("Screenshot.png");
    }

    // Update is called once per frame
    void Update()
    {
        CheckRotation();

        // A block that is already falling, or has fallen and waits for the restart, ignores taps.
        if (Input.GetMouseButtonDown(0) && activeBlock.blockState != FlipBlock.BlockState.FALLING)
        {
            rotate = true;
            activeBlock.blockState = FlipBlock.BlockState.ANIMATION;
        }

        // Escape restarts at once, with no delay as on a fall, and cancels a restart already
        // scheduled by a fall.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CancelInvoke();
            reset();
            play();
        }
    }

    /// <summary>
    /// Rotates the pivot every frame while rotate is set. The rotation is frame-rate dependent
    /// through Time.deltaTime.
    /// </summary>
    void CheckRotation()
    {
        if (rotate)
        {         
            if(_isLeft)
            {
                pivotTransform.Rotate(-Vector3.right * Time.deltaTime * speed, Space.World);
                // Once the reported angle crosses the half turn, the pivot is snapped to exactly
                // 180 degrees so that overshoot from a long frame leaves no tilt, and only then
                // does the block start falling.
                if (pivotTransform.rotation.eulerAngles.x <= 180)
                {
                    pivotTransform.rotation = Quaternion.Euler(-180, 0, 0);
                    rotate = false;
                    SetToFall();
                }
            }
            else
            {
                pivotTransform.Rotate((Vector3.forward) * Time.deltaTime * speed, Space.World);
                if (pivotTransform.rotation.eulerAngles.z >= 180)
                {
                    pivotTransform.rotation = Quaternion.Euler(0, 0, 180);
                    rotate = false;
                    SetToFall();
                }
            }        
        }
    }

    public void SetToFall()
    {
        // Only a block in the ANIMATION state set by a tap moves on to FALLING, so repeated calls
        // do not change a block's state twice.
        if (activeBlock != null && activeBlock.blockState == FlipBlock.BlockState.ANIMATION)
        {
            activeBlock.SetState(FlipBlock.BlockState.FALLING);
        }
    }

    private void SpawnBlock(bool isLeft)
    {
        // Releases the block that just flipped so it stays in place when the pivot is moved and
        // its rotation is reset for the next block.
        pivotTransform.DetachChildren();
        if (firstBlock)
        {
            firstBlock = false;
            previousBlock = startingBase;
            // startingBase needs its points computed here, because later blocks are measured
            // against previousBlock.blockPoints.
            previousBlock.GetPoints();
            activeBlock = Instantiate(blockPrefab);
            activeBlock.GetComponent<TextureScaler>().SetInitialOffset(0, 0, isLeft);
        }
        else
        {
            // The landed block is disabled before it becomes previousBlock, so only the new block
            // reacts to state changes.
            activeBlock.SetState(FlipBlock.BlockState.DISABLED);
            previousBlock = activeBlock;
            // The new block continues the previous block's texture offset, so the surface pattern
            // runs on across the stack.
            prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();
            activeBlock = Instantiate(blockPrefab);
            activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, _isLeft);
        }
        if (_isLeft)
        {
            // The hinge sits on the previous block's edge, raised half the new block's height
            // above the previous block's centre. A half turn about it swings the parented block
            // over that edge.
            pivotTransform.position = new Vector3(previousBlock.transform.position.x + previousBlock.transform.localScale.z / 2, previousBlock.transform.position.y + activeBlock.transform.localScale.y / 2, previousBlock.transform.position.z);
        }
        else
        {
            pivotTransform.position = new Vector3(previousBlock.transform.position.x, previousBlock.transform.position.y + activeBlock.transform.localScale.y / 2, previousBlock.transform.position.z + previousBlock.transform.localScale.z / 2);
        }
        currentHeight = previousBlock.transform.position.y - _BlockHeight / 2;
        // The pivot is reset before parenting, so the block's pose relative to the pivot is taken
        // from an unrotated hinge.
        pivotTransform.rotation = Quaternion.identity;
        activeBlock.transform.SetParent(pivotTransform);
 
        _isLeft = !_isLeft;

        blockSpeed += speedIncreaseRate;

        // Each new block subscribes separately, so every landing or fall of the current block is
        // routed to SpawnNext.
        activeBlock.BlockUsed.AddListener(SpawnNext);
    }

    private void SpawnRevive(bool isLeft)
    {
        startingBase.transform.localScale = new Vector3(3, 0.75f, 3);
        startingBase.transform.position = Vector3.zero;

        activeBlock.SetState(FlipBlock.BlockState.DISABLED);

        previousBlock = activeBlock;
        previousBlock.GetPoints();
        prevOffset = previousBlock.GetComponent<TextureScaler>().GetOffset();

        activeBlock = Instantiate(blockPrefab);
        activeBlock.PlaceReviveBlock(currentHeight, startingBase.transform, previousBlock.blockPoints, blockSpeed, isLeft);
        activeBlock.transform.position = new Vector3(0, currentHeight, 0);
        activeBlock.name = "ReviveBLock";

        activeBlock.GetComponent<TextureScaler>().SetInitialOffset(prevOffset.x, prevOffset.y, isLeft);
        
        currentHeight = activeBlock.transform.position.y + _BlockHeight;

        activeBlock.CheckBlockPosition(true);
        blockPosDiff = activeBlock.transform.position - startingBase.transform.position;

        MainCamera.transform.position = new Vector3(camStartPos.x, camStartPos.y + currentHeight, camStartPos.z);

        _isLeft = !_isLeft;

        SpawnBlock(_isLeft);
    }

    private void SpawnNext(FlipBlock.UsedBlockState usedBlockState, GameObject spawnableArea)
    {
        // Keeps a reference to the block that just landed, because SpawnBlock further down
        // replaces activeBlock.
        FlipBlock actualBlock = activeBlock;

        if (usedBlockState == FlipBlock.UsedBlockState.FELL)
        {
            if(perfectStreak > 1)
            {
                comboAnim.SetTrigger("Drop");
            }
            // For example, with currentHeight 20 and _BlockHeight 0.5 the target is 10. That
            // exceeds an orthographic size of 5.8, so the camera zooms out but is clamped to 9.
            // With currentHeight 10 the target of 5 does not exceed it, and the restart is
            // scheduled at once.
            float cameraTarget = currentHeight * _BlockHeight;
            if (cameraTarget > MainCamera.orthographicSize)
            {
                if (cameraTarget > 9)
                {
                    cameraTarget = 9;
                }

                // The restart delay is started from the end of the zoom, so the player sees the
                // whole tower before die runs.
                smoothMoveTo.Resize(cameraTarget, 2, new SmoothMoveTo.OnEndResize(InvokeDie));
                smoothMoveTo.Move(MainCamera.transform.position,
                    new Vector3(MainCamera.transform.position.x, currentHeight - _BlockHeight + camStartPos.y, MainCamera.transform.position.z),
                    new SmoothMoveTo.OnEndMovement(smoothMoveTo.doNothing),
                    1, 2);
            }
            else
            {
                InvokeDie();
            }
        }
        else
        {
  
            placedBlocks++;
            // Fires on the 10th, 20th and every further multiple of ten placed blocks. activeBlock
            // is still the landed block at this point.
            if (placedBlocks % 10 == 0)
            {
                // Label gem animation
                gemAnim.transform.parent.position = activeBlock.transform.position;
                gemLabel.SetTrigger("Plus");
                gemLabel.GetComponent<SpriteRenderer>().sprite = oneGem;

                // Gem ribbon animation
                gemAnim.SetTrigger("gem");
            }

            blockPosDiff = activeBlock.transform.position - previousBlock.transform.position;

            // The camera moves only if it sits lower than camStartPos.y plus currentHeight plus
            // _BlockHeight. It is then lifted to exactly that height and shifted sideways by
            // blockPosDiff, which keeps a constant lead above the tower.
            if (MainCamera.transform.position.y - currentHeight - _BlockHeight < camStartPos.y)
            {
                smoothMoveTo.Move(MainCamera.transform.position,
                    new Vector3(MainCamera.transform.position.x + blockPosDiff.x, camStartPos.y + currentHeight + _BlockHeight, MainCamera.transform.position.z + blockPosDiff.z),
                    new SmoothMoveTo.OnEndMovement(smoothMoveTo.doNothing),
                    1, 1);
            }
            
            if (usedBlockState == FlipBlock.UsedBlockState.PERFECT_FIT)
            {
                perfectStreak++;
                perfects++;

                if (perfects >= 3)
                {
                    perfects = 0;
                    // The returned area replaces the one the block reported, so the prop check
                    // reflects the widened lower block.
                    spawnableArea = GrowLastBlock(actualBlock);
                }

                if (perfectStreak > 1)
                {
                    if(perfectStreak < 21)
                    {
                        // A streak of 2 shows comboNumbs[0] and a streak of 20 shows
                        // comboNumbs[18], so the array needs 19 sprites. From a streak of 21 on,
                        // the last sprite stays while the trigger still fires.
                        ComboMul.sprite = comboNumbs[perfectStreak - 2];
                    }

                    comboAnim.SetTrigger("Combo");

                }
                // Streaks of 6 and 7 place the arrows and pick textures 1 and 2. From 8 on,
                // texture 3 is used and the landed block is asked to resize each time.
                if (perfectStreak > 5 && perfectStreak < 8)
                {
                    _arrowEffect.PositionArrows(actualBlock.blockPoints.Point5, actualBlock.blockPoints.Point6, actualBlock.blockPoints.Point7, actualBlock.blockPoints.Point8);
                    if (perfectStreak == 6)
                    {
                        _arrowEffect.SetTexture(1);
                    }
                    else if (perfectStreak == 7)
                    {
                        _arrowEffect.SetTexture(2);
                    }      
                }
                if (perfectStreak >= 8)
                {
                    _arrowEffect.PositionArrows(actualBlock.blockPoints.Point5, actualBlock.blockPoints.Point6, actualBlock.blockPoints.Point7, actualBlock.blockPoints.Point8);
                    _arrowEffect.SetTexture(3);             
                    resized = actualBlock.Resize();
                    if (resized)
                    {
                        _arrowEffect.ShootParticles(actualBlock.blockPoints.BottomCenter);
                    }
                }
            }
            else
            {
                if (perfectStreak > 1)
                {
                    comboAnim.SetTrigger("Drop");
                }
                // Both counters are cleared together, so an imperfect landing also restarts the
                // three-fit count for growth.
                perfectStreak = 0;
                perfects = 0;
            }           
            currentHeight += _BlockHeight;
            SpawnBlock(_isLeft);
        }
        PlayBlockAudio(usedBlockState);
        // On a fall, or on a landing without growth, this tests the area object the block passed
        // in.
        if (spawnableArea.transform.localScale != Vector3.zero)
        {
            PropSpaceAvailable.Invoke(spawnableArea);
        }
    }

    /// <summary>
    /// Widens the block under the one that just landed by 1.5 times along its local X, moving it by
    /// a quarter of the old width so one edge stays fixed. For example, a width of 2 spanning -1..1
    /// becomes 3 wide, centred at 0.5, spanning -1..2. _isLeft already holds the next block's side,
    /// and it picks the direction of growth.
    /// </summary>
    private GameObject GrowLastBlock(FlipBlock actualBlock)
    {
        Vector3 scale = previousBlock.transform.localScale;
        Vector3 oldScale = scale;
        Vector3 oldPos = previousBlock.transform.position;
        scale.x *= 1.5f;

        Vector3 newPos;

        if (_isLeft)
        {
            newPos = previousBlock.transform.position + previousBlock.transform.right * oldScale.x / 4;
        }
        else
        {
            newPos = previousBlock.transform.position - previousBlock.transform.right * oldScale.x / 4;
        }
        // The new pose is applied briefly so that GetPoints and CheckForProp measure the widened
        // block.
        previousBlock.transform.position = newPos;
        previousBlock.transform.localScale = scale;

        previousBlock.GetPoints();

        GameObject spawnableArea;

        if (_isLeft)
        {
            spawnableArea = actualBlock.CheckForProp(previousBlock.blockPoints, actualBlock.blockPoints, 3);
        }
        else
        {
            spawnableArea = actualBlock.CheckForProp(previousBlock.blockPoints, actualBlock.blockPoints, 1);
        }
        // The old pose is restored so that iTween animates the growth over 0.3 seconds from the
        // original size instead of jumping.
        previousBlock.transform.position = oldPos;
        previousBlock.transform.localScale = oldScale;
        iTween.ScaleTo(previousBlock.gameObject, scale, 0.3f);
        iTween.MoveTo(previousBlock.gameObject, newPos, 0.3f);

        return spawnableArea;
    }

    public void InvokeDie()
    {
        pivotTransform.DetachChildren();
        // Children are released so the fallen block is left where it is, and die runs three
        // seconds later unless Escape calls CancelInvoke first.
        Invoke("die", 3);
    }


    private void PlayBlockAudio(FlipBlock.UsedBlockState state)
    {
    }
}
