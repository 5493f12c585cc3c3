/*
 * Runs one block of a stacking tower. PlaceBlock copies the previous block's footprint with X and
 * Z swapped and flips the new block 180 degrees over the previous block's edge, so it sits level
 * beside it. It then sets MOVING, and Update slides it back and forth along Z (left) or X (right).
 * In ANIMATION state, CheckRotation flips it back on top around the same pivot and then sets
 * FALLING. SetState then calls CheckBlockPosition, which classifies the landing as fell, perfect
 * fit or fit. On a fit it trims the overhang into a separate falling piece, sizes the uncovered
 * strip of the lower block as a prop area, and raises BlockUsed.
 */
using UnityEngine;
using UnityEngine.Events;

public class FlipBlock : MonoBehaviour
{
    [HideInInspector] public enum BlockState { NOT_USED, MOVING, FALLING, DISABLED, STARTING_BASE, ANIMATION };
    /// <summary>
    /// Only MOVING and ANIMATION do per-frame work in Update; switching to FALLING through SetState
    /// starts the landing check.
    /// </summary>
    public BlockState blockState;

    [HideInInspector] public enum UsedBlockState { FIT, PERFECT_FIT, FELL };
    /// <summary>
    /// Outcome of the last landing check, passed to BlockUsed listeners.
    /// </summary>
    public UsedBlockState usedBlockState;

    public class UsedBlockEvent : UnityEvent<UsedBlockState, GameObject> { }
    /// <summary>
    /// Invoked once at the end of every CheckBlockPosition call, with the outcome and the current
    /// spawnableArea object.
    /// </summary>
    public UsedBlockEvent BlockUsed = new UsedBlockEvent();

    public class GameObjectEvent : UnityEvent<GameObject> { }

    public float maxScale = 3f;

    public bool isStartingBase;
    public GameObject fallingBlockPrefab;
    public GameObject Border;

    private Rigidbody _RB;
    private BoxCollider _Collider;
    private float sizeX = 1;
    private float sizeZ = 1;

    /// <summary>
    /// Seconds spent sliding; PlaceBlock and PlaceReviveBlock reset it to zero so PingPong starts
    /// from startPosition.
    /// </summary>
    private float time = 0;

    /// <summary>
    /// Sweeps per second: PingPong(time * speed, 1) with speed 1 covers the 9-unit track in one
    /// second and returns in the next.
    /// </summary>
    private float _blockSpeed = 3f;
    bool _isLeft = true;

    int direction = -1;

    Vector3 startPosition = Vector3.zero;
    /// <summary>
    /// Captured before the flip, so it is the top-side position; the flip changes X and Y but not
    /// the sliding axis coordinate that moveBlock reads.
    /// </summary>
    Vector3 endPosition = Vector3.zero;

    private Transform previousBlockTransform;

    private GameObject FallingBlock;

    private Vector3 fallingBlockSize;
    private Vector3 fallingBlockPosition;

    private bool blockFell = false;

    private Renderer renderer;

    private float fallingBlockTextureOffset = 0;

    /// <summary>
    /// Created empty in Awake and reused; CheckForProp only moves and scales it, and it goes to
    /// BlockUsed even when no strip was measured.
    /// </summary>
    private GameObject spawnableArea; // the area where props can be placed

    public BlockPoints blockPoints;
    /// <summary>
    /// Bounds of the block underneath, used as the reference for all overlap and trim math.
    /// </summary>
    public BlockPoints previousBlockPoints;

    private void Awake()
    {
        // Kept kinematic so the block ignores physics until OutOfPreviousBlock releases it.
        _RB = gameObject.GetComponent<Rigidbody>();
        if (_RB != null)
        {
            _RB.isKinematic = true;
        }
        _Collider = gameObject.GetComponent<BoxCollider>();

        blockPoints = new BlockPoints();

        // Fills blockPoints from the collider right away, so a starting base has valid bounds
        // before anything is stacked on it.
        GetPoints();

        renderer = GetComponent<Renderer>();

        if(isStartingBase)
        {
            blockState = BlockState.STARTING_BASE;
        }

        spawnableArea = new GameObject();

        if(WeatherRandomizer.WeatherState == WeatherRandomizer.Weather.RAINY)
        {
            // The first child is assumed to be the rain effect object.
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Must run before Update can slide the block, because it sets startPosition, pivot and the
    /// MOVING state.
    /// </summary>
    public void PlaceBlock(Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {
        _isLeft = isLeft;

        previousBlockPoints = prevBlockPoints;

        // take the size of the last block and swap its X and Z
        gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);

        // Left blocks slide along Z with no rotation; right blocks slide along X and are turned 90
        // degrees so their local Z runs along world X.
        if (_isLeft)
        {
            // The 4.5 offset is half of the 9-unit sweep in moveBlock, so sliding runs from last.z
            // + 4.5 to last.z - 4.5, centred on the previous block.
            transform.position = new Vector3(lastBlockTransform.position.x, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z + 4.5f);
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            renderer.materials[0].SetTexture("_MainTex", GameManager.instance.currentChar.TopLeftTexture);
        }
        else
        {
            transform.position = new Vector3(lastBlockTransform.position.x + 4.5f, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z);
            transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            renderer.materials[0].SetTexture("_MainTex", GameManager.instance.currentChar.TopRightTexture);
            renderer.materials[1].SetTexture("_MainTex", GameManager.instance.currentChar.SideRightTexture);
            renderer.materials[2].SetTexture("_MainTex", GameManager.instance.currentChar.SideLeftTexture);
        }
        
        startPosition = gameObject.transform.position;

        blockState = BlockState.MOVING;

        _blockSpeed = blockSpeed;
        time = 0;

        if (_isLeft)
        {
            // Pivot is on the previous block's edge at half its height; with the previous block at
            // x = 0, y = 0 and scale (2, 1, 2), the pivot is (1, 0.5, z), and a 180 turn moves the
            // block from y = 1 down to y = 0, level with and beside it.
            pivot = new Vector3((lastBlockTransform.position.x + lastBlockTransform.localScale.z / 2f), lastBlockTransform.position.y + lastBlockTransform.localScale.y / 2, lastBlockTransform.position.z);
            transform.RotateAround(pivot, Vector3.forward, 180);
        }
        else
        {
            pivot = new Vector3(lastBlockTransform.position.x, lastBlockTransform.position.y + lastBlockTransform.localScale.y / 2f, lastBlockTransform.position.z + lastBlockTransform.localScale.z / 2f);
            transform.RotateAround(pivot, Vector3.left, 180);
        }

        // Registers the block and its prop area together so the tower list tracks both.
        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);
    }

    /// <summary>
    /// Puts a block at the given height with the previous block's scale, treats it as a fitted
    /// starting base, and does not flip it or start it sliding.
    /// </summary>
    public void PlaceReviveBlock(float height, Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {
        _isLeft = isLeft;

        previousBlockPoints = prevBlockPoints;

        gameObject.transform.localScale = lastBlockTransform.localScale;

        gameObject.transform.position = new Vector3 (lastBlockTransform.transform.position.x, height, lastBlockTransform.transform.position.y);

        startPosition = gameObject.transform.position;

        renderer.materials[0].SetTexture("_MainTex", GameManager.instance.currentChar.TopLeftTexture);

        usedBlockState = UsedBlockState.FIT;
        blockState = BlockState.STARTING_BASE;

        _blockSpeed = blockSpeed;
        time = 0;

        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);

        // Kinematic with no gravity, so the revive block stays in place even if OutOfPreviousBlock
        // later runs on it, because its STARTING_BASE state skips the physics release.
        _RB.isKinematic = true;
        _RB.useGravity = false;
    }

    /// <summary>
    /// Shared hinge point: set in PlaceBlock and reused by CheckRotation so the flip-back mirrors
    /// the first flip.
    /// </summary>
    private Vector3 pivot;
    /// <summary>
    /// Degrees turned so far in the flip-back; CheckRotation compares it with 180.
    /// </summary>
    private float rot;
    private const float rotationSpeed = 500;
    private void Update()
    {
        if (blockState == BlockState.MOVING)
        {
            moveBlock(_isLeft);
        }
        else if (blockState == BlockState.ANIMATION)
        {
            CheckRotation();
        }
    }
    private void LateUpdate()
    {
    }

    private void CheckRotation()
    {
        // Clamps the last step so the total rotation is exactly 180: rot 170 plus a step of 15
        // gives 185, so the step becomes 15 - 5 = 10.
        float f = Time.deltaTime * rotationSpeed;

        rot += f;
        if(rot >= 180)
        {
            f -= rot - 180;
        }

        if (_isLeft)
        {
            transform.RotateAround(pivot, Vector3.forward, f);
            if(rot >= 180)
            {
                // Reaching 180 degrees ends the flip and starts the landing evaluation through
                // SetState.
                SetState(BlockState.FALLING);
            }
        }
        else
        {
            transform.RotateAround(pivot, Vector3.left, f);
            if (rot >= 180)
            {
                SetState(BlockState.FALLING);
            }
        }
    }

    private void moveBlock(bool isLeft)
    {
        // Only the sliding axis is overwritten; the other two coordinates keep the values left by
        // the flip.
        time += Time.deltaTime;

        if (isLeft)
        {
            // PingPong gives 0 to 1 and back, so z moves between startPosition.z and
            // startPosition.z - 9; at time * speed = 1.5 it returns 0.5, placing the block
            // mid-track.
            transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(startPosition.z, startPosition.z - 9f, Mathf.PingPong(time * _blockSpeed, 1)));
        }
        else
        {
            transform.position = new Vector3(Mathf.Lerp(startPosition.x, startPosition.x - 9f, Mathf.PingPong(time * _blockSpeed, 1)), transform.position.y, transform.position.z);
        }
    }

    // left: z axis
    // right: x axis
    public void SetState(BlockState state)
    {
        blockState = state;

        // Bounds are refreshed before the check because the flip and sliding have moved the
        // collider since it was last measured.
        if (state == BlockState.FALLING)
        {
            GetPoints();

            if(state != BlockState.STARTING_BASE)
            {
                CheckBlockPosition(false);
            }
        }
    }

    public void CheckBlockPosition(bool isRevive)
    {
        // modifier is the largest centre offset that still overlaps: the sum of both half-sizes
        // along the sliding axis.
        float modifier;
        float difference;
        
        if (!isRevive)
        {
            if (_isLeft)
            {
                modifier = previousBlockPoints.Size.z / 2f + blockPoints.Size.z / 2f;
                // Positive when the new block's centre is beyond the previous one on Z, which
                // decides which side gets trimmed.
                difference = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
            }
            else
            {
                // is equal to = half sizeX of the last block + half  sizeX of the new block,   determines the tolarance the new block has for overlapping the last one on the X axis.
                modifier = previousBlockPoints.Size.x / 2f + blockPoints.Size.x / 2f;
                difference = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
            }
        }
        else
        {
            // Revive uses a fixed tolerance of one unit, and any offset within it is snapped as a
            // perfect fit.
            modifier = 1;
            if(_isLeft)
            {
                difference = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
            }
            else
            {
                difference = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
            }
        }

        // With no overlap left, for example sizes 2 and 2 and an offset of 2.1 against a tolerance
        // of 2, the whole block drops under physics.
        if (Mathf.Abs(difference) > modifier)
        {
            OutOfPreviousBlock();
        }
        else if ((Mathf.Abs(difference) <= .15f && blockPoints.Size.z > .15f) || isRevive)
        {
            OnPerfectFit();
        }
        else
        {
            // if we're left then we're on the Z axis and should shift Z position
            if (_isLeft)
            {
                if(difference > 0)
                {
                    // Overlap length is previous max Z minus new min Z; for a previous span of
                    // -1..1 and a new span of -0.5..1.5, it is 1.5.
                    float distanceToChange = previousBlockPoints.Point4.z - blockPoints.Point3.z;

                    // The cut piece keeps the rest of the depth: 2 - 1.5 = 0.5, centred at 1 +
                    // 0.25 = 1.25, just past the previous block's far edge.
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - distanceToChange);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z + (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distanceToChange);
                    // The kept part is centred inside the overlap: 1 - 0.75 = 0.25, so it spans
                    // -0.5..1.
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z - distanceToChange / 2);

                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, distanceToChange, 1f, true);
                    fallingBlockTextureOffset = 0;
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 1);
                }
                else
                {
                    // Mirror case with the new block on the low-Z side: overlap is new max Z minus
                    // previous min Z, and the cut piece hangs below previous min Z.
                    float distanceToChange = blockPoints.Point4.z - previousBlockPoints.Point3.z;

                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - distanceToChange);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z - (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distanceToChange);
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z + distanceToChange / 2);

                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);
                    fallingBlockTextureOffset = distanceToChange / 3;
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0f, 0, 0, false);
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 2);
                }

                // The cut piece is a separate prefab instance, scaled and textured to match the
                // removed part.
                FallingBlock = Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);
                FallingBlock.transform.localScale = fallingBlockSize;

                FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameManager.instance.currentChar.TopLeftTexture);

                // Side textures tile once per 3 units of length, matching the /3 used in the
                // block's own texture offsets.
                FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3f, 1);
                FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3f, 1);
            }
            else
            {
                if (difference > 0)
                {
                    // Instantiate a copy of this block behind the cutoff with Kinematics off
                    float distanceToChange = previousBlockPoints.Point2.x - blockPoints.Point3.x;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - distanceToChange);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point2.x + (fallingBlockSize.z / 2), transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distanceToChange);
                    transform.position = new Vector3(previousBlockPoints.Point2.x - distanceToChange / 2, transform.position.y, transform.position.z);

                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);
                    fallingBlockTextureOffset = 0;
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0f, 0, 0, false);
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 3);
                }
                else
                {
                    // Mirror of the case above: overlap is new max X minus previous min X, and the
                    // cut piece hangs below previous min X.
                    float distanceToChange = blockPoints.Point2.x - previousBlockPoints.Point3.x;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - distanceToChange);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point3.x - fallingBlockSize.z / 2, transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, distanceToChange);
                    transform.position = new Vector3(previousBlockPoints.Point3.x + distanceToChange / 2, transform.position.y, transform.position.z);

                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, distanceToChange, 1f, true);
                    fallingBlockTextureOffset = distanceToChange / 3;
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 4);
                }

                FallingBlock = Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);
                // The cut piece gets the same 90-degree turn as right-hand blocks so its local Z
                // lines up with the world X cut.
                FallingBlock.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                FallingBlock.transform.localScale = fallingBlockSize;

                FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", GameManager.instance.currentChar.TopRightTexture);

                FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3f, 1);
                FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3f, 1);

            }

            TowerManager.instance.AddToBlockList(FallingBlock);

            // FIT is set only on the trimming path; the other two outcomes are set inside
            // OutOfPreviousBlock and OnPerfectFit.
            usedBlockState = UsedBlockState.FIT;
        }

        // Re-measures after trimming or snapping so listeners and the next block see the final
        // bounds.
        GetPoints();

        BlockUsed.Invoke(usedBlockState, spawnableArea);
    }

    private void OutOfPreviousBlock()
    {
        _RB.velocity = Vector3.zero;

        // A starting base keeps its kinematic body and stays in place even when judged outside.
        if(blockState != BlockState.STARTING_BASE)
        {
            _RB.isKinematic = false;
            _RB.useGravity = true;
        }

        usedBlockState = UsedBlockState.FELL;
    }

    private void OnPerfectFit()
    {
        // Snaps X and Z to the centre of the previous block's top while keeping the current
        // height.
        transform.position = new Vector3(previousBlockPoints.TopCenter.x, transform.position.y, previousBlockPoints.TopCenter.z);

        Border.SetActive(true);

        usedBlockState = UsedBlockState.PERFECT_FIT;
    }

    /// <summary>
    /// Growth is compounding: 1 becomes 1.1 and then 1.21, and 2.8 becomes 3.08, which is clamped
    /// to 3.
    /// </summary>
    public bool Resize() // if false then we've maxed out the size, if true we still have more room to increase
    {
        bool output = true;
        
        // resize the objects scale to match 110% of what it was before
        float newSizeX = transform.localScale.x;
        float newSizeZ = transform.localScale.z;

        newSizeX += newSizeX * .1f;
        newSizeZ += newSizeZ * .1f;

        if (newSizeX >= maxScale)
            newSizeX = maxScale;

        if (newSizeZ >= maxScale)
            newSizeZ = maxScale;

        // The exact equality works because clamping assigns maxScale itself; the method returns
        // false only when both axes are at the cap.
        if (newSizeX == maxScale && newSizeZ == maxScale)   // stop the nosedive
            output = false;

        transform.localScale = new Vector3(newSizeX, transform.localScale.y, newSizeZ);
        GetPoints();

        return output;
    }

    public void GetPoints()
    {
        // this should give the data of the outer faces so long as the gameobject has a collider
        if(_Collider == null)
        {
            _Collider = gameObject.GetComponent<BoxCollider>();
        }

        // Everything below uses the world-space axis-aligned box, so rotated blocks are measured
        // by their actual world extent.
        blockPoints.Size = _Collider.bounds.size; // this is in world space (accounts for rotation)
        blockPoints.TopCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.max.y, _Collider.bounds.center.z);
        blockPoints.BottomCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.min.y, _Collider.bounds.center.z);

        // Points 1 to 4 are the top face corners and 5 to 8 the bottom corners directly under
        // them: 1/5 max X max Z, 2/6 max X min Z, 3/7 min X min Z, 4/8 min X max Z.
        blockPoints.Point7 = _Collider.bounds.min;
        blockPoints.Point1 = _Collider.bounds.max;

        blockPoints.Point8 = new Vector3(blockPoints.Point7.x, blockPoints.Point7.y, blockPoints.Point1.z);
        blockPoints.Point3 = new Vector3(blockPoints.Point7.x, blockPoints.Point1.y, blockPoints.Point7.z);
        blockPoints.Point6 = new Vector3(blockPoints.Point1.x, blockPoints.Point7.y, blockPoints.Point7.z);
        blockPoints.Point4 = new Vector3(blockPoints.Point7.x, blockPoints.Point1.y, blockPoints.Point1.z);

        blockPoints.Point5 = new Vector3(blockPoints.Point1.x, blockPoints.Point7.y, blockPoints.Point1.z);
        blockPoints.Point2 = new Vector3(blockPoints.Point1.x, blockPoints.Point1.y, blockPoints.Point7.z);
    }

    /// <summary>
    /// Receives the pre-trim bounds of the new block as topBlock and measures the strip of the
    /// lower block's top left uncovered on the side chosen by _case (1 and 2 on Z, 3 and 4 on X).
    /// </summary>
    public GameObject CheckForProp(BlockPoints bottomBlock, BlockPoints topBlock, int _case = 1)
    {
        if (_case < 1 || _case > 4)
        {
            Debug.LogError(_case + " is not a valid option, value must be between 1 and 4!");
            // An invalid case leaves spawnableArea unchanged.
            return spawnableArea;
        }

        float distance = 0;
        Vector3 position = Vector3.zero;
        Vector3 size = Vector3.zero;

        if(_case == 1)
        {
            // Measures from the new block's low-Z bottom corner to the lower block's low-Z top
            // corner; both lie at the same height, so this is the uncovered depth when X is
            // aligned, and any X offset adds to the straight-line distance.
            distance = Vector3.Distance(topBlock.Point6, bottomBlock.Point2);
            // Strips of 0.3 or less leave size and position at zero, so the area object is moved
            // to the origin with zero scale.
            if(distance > .3f)
            {
                size = new Vector3(topBlock.Size.x, 1, distance);

                // Placed on the lower block's top, starting at its min Z edge and running distance
                // along Z, with the new block's X extent.
                position = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point3.z + (size.z / 2));
            }
        }
        else if (_case == 2)
        {
            distance = Vector3.Distance(bottomBlock.Point1, topBlock.Point5);
            if (distance > .3f)
            {
                size = new Vector3(topBlock.Size.x, 1, distance);

                // Mirror of case 1, measured back from the lower block's max Z edge.
                position = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point4.z - (size.z / 2));
            }
        }
        else if (_case == 3)
        {
            distance = Vector3.Distance(topBlock.Point7, bottomBlock.Point3);
            if (distance > .3f)
            {
                size = new Vector3(distance, 1, topBlock.Size.z);

                // X-axis version of case 1: the strip starts at the lower block's min X edge.
                position =new Vector3(bottomBlock.Point3.x + (size.x / 2), topBlock.BottomCenter.y, topBlock.TopCenter.z);
            }
        }
        else if (_case == 4)
        {
            distance = Vector3.Distance(bottomBlock.Point2, topBlock.Point6);
            if (distance > .3f)
            {
                size = new Vector3(distance, 1, topBlock.Size.z);

                // The strip starts at the new block's max X edge and extends toward the lower
                // block's max X edge.
                position = new Vector3(topBlock.Point6.x + (size.x / 2), topBlock.BottomCenter.y, topBlock.TopCenter.z);
            }
        }

        spawnableArea.transform.position = position;
        spawnableArea.transform.localScale = size;

        return spawnableArea;
    }
}
