/*
 * Controls one block of a stacking tower. It is placed beside and above the previous block, slides
 * back and forth along one world axis while MOVING, and when set to FALLING compares its collider
 * bounds with the previous block's top. From that it decides whether the block missed, landed
 * almost centered, or overlapped only partly. A miss hands the block to physics, a near-centered
 * landing snaps it onto the block below, and a partial overlap trims it to the overlap, spawns a
 * separate piece for the overhang and sizes an area over the strip left uncovered. blockPoints
 * (rebuilt from the BoxCollider by GetPoints) and previousBlockPoints (passed in at placement) are
 * the shared geometry all these checks read; Awake must run before either placement method, and
 * each check reports its outcome through BlockUsed.
 */
using UnityEngine;
using UnityEngine.Events;

public class Block : MonoBehaviour
{

    /// <summary>
    /// Raised by CheckBlockPosition with the landing outcome and the spawnable-area object;
    /// serializable so listeners can also be wired in the Inspector.
    /// </summary>
    [System.Serializable]
    public class UsedBlockEvent : UnityEngine.Events.UnityEvent<UsedBlockState, GameObject>
    {

    }
    /// <summary>
    /// Unity event carrying one GameObject, serializable so it can be shown in the Inspector.
    /// </summary>
    [System.Serializable]
    public class GameObjectEvent : UnityEngine.Events.UnityEvent<GameObject>
    {

    }

    /// <summary>
    /// Outcome written by CheckBlockPosition and passed to BlockUsed listeners.
    /// </summary>
    [HideInInspector]
    public enum UsedBlockState
    {
        FIT,    // block fits partially on the block below
        PERFECT_FIT,    // block fits perfectly on the block below
        FELL,   // block misses the block below, falls
    }


    /// <summary>
    /// Only MOVING makes Update slide the block; STARTING_BASE also keeps CheckBlockPosition from
    /// enabling gravity on a miss.
    /// </summary>
    [HideInInspector]
    public enum BlockState
    {
        NOT_USED,
        MOVING,
        FALLING,
        DISABLED,
        STARTING_BASE
    }

    public BlockState blockState;

    /// <summary>
    /// Read only in Awake; when true the block starts in STARTING_BASE instead of its serialized
    /// state.
    /// </summary>
    public bool isStartingBase = false;

    // prefabs
    public GameObject fallingBlockPrefab;
    /// <summary>
    /// Activated on a perfect fit in CheckBlockPosition.
    /// </summary>
    public GameObject Border;

    // blockColors are in HSV format
    public ColorManager.HSVColor blockColor;

    // used block state
    public UsedBlockState usedBlockState;

    /// <summary>
    /// Cached in Awake; the Rigidbody stays kinematic until CheckBlockPosition detects a miss.
    /// </summary>
    private Rigidbody _RB;
    private BoxCollider _Collider;

    private float sizeX = 1.0f;
    private float sizeZ = 1.0f;
    private float _blockSpeed = 3.0f; // speed units per second (unity is in meters, 1 speed unit = 1 meter moved per second)
    private bool _isLeft = true;

    private int direction = -1;
    /// <summary>
    /// Seconds accumulated by moveBlock; reset to zero on each placement so the slide restarts at
    /// startPosition.
    /// </summary>
    private float time;
    /// <summary>
    /// Slide origin, 4.5 units past the previous block's center along the movement axis; moveBlock
    /// travels from here to 9 units back.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;
    private Transform previousBlockTransform;
    /// <summary>
    /// Overhang piece created on a partial fit and registered with TowerManager.
    /// </summary>
    private GameObject FallingBlock;

    /// <summary>
    /// Size and world position of the overhang piece, computed before the block itself is trimmed.
    /// </summary>
    private Vector3 fallingBlockSize;
    private Vector3 fallingBlockPosition;

    /// <summary>
    /// Upper limit for the x and z scale in Resize.
    /// </summary>
    public float maxScale = 3.0f;
    private bool blockFell = false;

    private Renderer renderer;
    private float fallingBlockTextureOffset = 0.0f;
    /// <summary>
    /// Textures set at placement and reused for the overhang piece; material 0 takes the top
    /// texture and materials 1 and 2 the two sides.
    /// </summary>
    private Texture topLeftTexture;
    private Texture topRightTexture;
    private Texture sideLeftTexture;
    private Texture sideRightTexture;

    /// <summary>
    /// Empty object created in Awake; CheckForProp moves and scales it over the uncovered strip of
    /// the block below, and a zero scale means no strip.
    /// </summary>
    private GameObject spawnableArea;

    private bool debugArea = true;

    /// <summary>
    /// blockPoints is rebuilt by GetPoints from this block's collider; previousBlockPoints belongs
    /// to the block underneath and is passed in at placement, never recomputed here.
    /// </summary>
    public BlockPoints blockPoints;
    public BlockPoints previousBlockPoints;

    public UsedBlockEvent BlockUsed = new UsedBlockEvent();

    void Awake()
    {
        _RB = gameObject.GetComponent<Rigidbody>();
        // Kinematic so gravity and collisions don't move the block while it slides; only a miss
        // turns physics on.
        _RB.isKinematic = true;
        _Collider = gameObject.GetComponent<BoxCollider>();

        // blockPoints must exist before GetPoints fills it, and the first fill lets this block be
        // read as a previous block before it ever moves.
        blockPoints = new BlockPoints();
        GetPoints();

        renderer = GetComponent<Renderer>();

        if (isStartingBase == true)
        {
            blockState = BlockState.STARTING_BASE;
        }

        // Created per block, so each block reports its own area object.
        spawnableArea = new GameObject();
        if (WeatherRandomizer.WeatherState == WeatherRandomizer.Weather.RAINY)
        {
            // GetChild(0) requires the prefab to have at least one child.
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /*
     * for when it spawns
     */
    public void PlaceBlock(Texture topLeftText, Texture topRightText, Texture sideLeftText, Texture sideRightText, float height, Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {
        Debug.Log(lastBlockTransform);
        topLeftTexture = topLeftText;
        topRightTexture = topRightText;
        sideLeftTexture = sideLeftText;
        sideRightTexture = sideRightText;
        _isLeft = isLeft;
        previousBlockPoints = prevBlockPoints;

        // Both branches swap the previous block's x and z scale and set a yaw of 0 or 90 degrees;
        // with directions alternating block to block this keeps the world footprint equal to the
        // previous block's and puts the movement axis in local z, the axis CheckBlockPosition
        // trims.
        if (isLeft == true)
        {

            // scale of the spawned block
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
            // spawned object starting x and z position
            gameObject.transform.position = new Vector3(lastBlockTransform.position.x, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z + 4.5f);
            // spawned objected starting rotation
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            startPosition = gameObject.transform.position;
            endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 9f);

            // Materials take top, left-side and right-side textures here; the other branch uses
            // the right top texture and swaps the two sides.
            renderer.materials[0].SetTexture("_MainTex", topLeftTexture);
            renderer.materials[1].SetTexture("_MainTex", sideLeftTexture);
            renderer.materials[2].SetTexture("_MainTex", sideRightTexture);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
            // spawned object starting x and z position
            gameObject.transform.position = new Vector3(lastBlockTransform.position.x + 4.5f, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z);
            // spawned objected starting rotation
            gameObject.transform.localEulerAngles = new Vector3(0, 90, 0);
            startPosition = gameObject.transform.position;
            endPosition = new Vector3(startPosition.x - 9f, startPosition.y, startPosition.z);

            renderer.materials[0].SetTexture("_MainTex", topRightTexture);
            renderer.materials[1].SetTexture("_MainTex", sideRightTexture);
            renderer.materials[2].SetTexture("_MainTex", sideLeftTexture);
        }

        // update block state
        blockState = Block.BlockState.MOVING;
        _blockSpeed = blockSpeed;
        // time restarts at zero so the slide begins at startPosition.
        time = 0.0f;

        // Both the block and its area object are registered with TowerManager.
        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);
    }

    /*
     * for reviving
     */
    public void PlaceReviveBlock(Texture topLeftText, Texture topRightText, Texture sideLeftText, Texture sideRightText, float height, Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {
        // Unlike PlaceBlock, the scale is copied without swapping, x and z come straight from
        // lastBlockTransform with y set to height, yaw is 0 in both branches and the state is
        // STARTING_BASE, so Update never slides it and it reports FIT by default.
        topLeftTexture = topLeftText;
        topRightTexture = topRightText;
        sideLeftTexture = sideLeftText;
        sideRightTexture = sideRightText;
        _isLeft = isLeft;
        previousBlockPoints = prevBlockPoints;

        gameObject.transform.localScale = lastBlockTransform.localScale;

        gameObject.transform.position = new Vector3(lastBlockTransform.transform.position.x, height, lastBlockTransform.transform.position.z);

        if (isLeft == true)
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 9f);
        }
        else
        {
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            endPosition = new Vector3(startPosition.x - 9f, startPosition.y, startPosition.z);
        }

        startPosition = gameObject.transform.position;

        renderer.materials[0].SetTexture("_MainTex", topLeftTexture);
        renderer.materials[1].SetTexture("_MainTex", sideLeftTexture);
        renderer.materials[2].SetTexture("_MainTex", sideRightTexture);

        usedBlockState = Block.UsedBlockState.FIT;

        // update block state
        blockState = Block.BlockState.STARTING_BASE;
        _blockSpeed = blockSpeed;
        time = 0.0f;

        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);

        // Physics is off so the revive block stays where it was placed.
        _RB.isKinematic = true;
        _RB.useGravity = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Every state other than MOVING leaves the block where it is.
        if (blockState == BlockState.MOVING)
        {
            moveBlock(_isLeft);
        }
    }

    /// <summary>
    /// PingPong(time * speed, 1) rises from 0 to 1 and back, so the block sweeps from startPosition
    /// to 9 units back and returns; at speed 1 and time 0.5 the factor is 0.5, putting the block
    /// 4.5 units in, over the previous block's center, and one sweep takes 1/speed seconds.
    /// </summary>
    void moveBlock(bool isLeft)
    {
        time += Time.deltaTime;
        if (isLeft == true)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(startPosition.z, startPosition.z - 9f, Mathf.PingPong(time * _blockSpeed, 1)));
        }
        else
        {
            transform.position = new Vector3(Mathf.Lerp(startPosition.x, startPosition.x - 9f, Mathf.PingPong(time * _blockSpeed, 1)), transform.position.y, transform.position.z);
        }
    }

    /// <summary>
    /// Sets blocks state to moving / falling, etc.
    /// </summary>
    public void SetState(BlockState state)
    {
        blockState = state;
        // Setting FALLING triggers the landing check: points are refreshed at the block's current
        // slide position and then compared with previousBlockPoints.
        if (state == BlockState.FALLING)
        {
            GetPoints();
            // if the block is the starting base, don't check its position
            if (state != Block.BlockState.STARTING_BASE)
            {
                CheckBlockPosition(false);
            }
        }
    }

    /// <summary>
    /// delta is the offset of this block's bottom center from the previous top center along the
    /// movement axis (world z when _isLeft, world x otherwise); maxDelta is the offset at which the
    /// two footprints stop overlapping.
    /// </summary>
    public void CheckBlockPosition(bool isRevive)
    {
        // get delta x or z, depending on _isLeft
        float maxDelta = 0.0f;
        float delta = 0.0f;

        if (isRevive == true)
        {
            // A revive check accepts any offset up to 1 unit and then always ends in PERFECT_FIT.
            maxDelta = 1.0f;
            if (_isLeft == true)
            {
                delta = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
            }
            else
            {

                delta = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
            }
        }
        else
        {
            if (_isLeft == true)
            {
                // Example: two blocks 2 units long give maxDelta 1 + 1 = 2, so an offset of 2.5 is
                // a miss and 1.9 leaves an overlap of 0.1.
                maxDelta = (previousBlockPoints.Size.z / 2) + (blockPoints.Size.z / 2);
                delta = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
            }
            else
            {
                maxDelta = (previousBlockPoints.Size.x / 2) + (blockPoints.Size.x / 2);
                delta = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
            }
        }


        if (Mathf.Abs(delta) > maxDelta)
        {
            // Velocity is cleared so the block drops from rest once physics takes over.
            _RB.velocity = Vector3.zero;

            // starting base doesn't fall
            if (blockState != BlockState.STARTING_BASE)
            {
                // Gravity is enabled only here; STARTING_BASE blocks stay kinematic even on a
                // miss.
                _RB.isKinematic = false;
                _RB.useGravity = true;
            }
            usedBlockState = Block.UsedBlockState.FELL;
        }
        else if ((Mathf.Abs(delta) <= 0.15f && blockPoints.Size.z > 0.15f) || isRevive == true)
        {
            // Near-perfect: within 0.15 units with a world z size above 0.15, or any revive in
            // range; x and z snap to the previous top center so the edges line up exactly, while
            // the size is kept.
            transform.position = new Vector3(previousBlockPoints.TopCenter.x, transform.position.y, previousBlockPoints.TopCenter.z);
            Border.SetActive(true);
            usedBlockState = Block.UsedBlockState.PERFECT_FIT;
        }
        else
        {


            // Partial overlap: the block is cut to the overlapping length and the rest becomes a
            // separate overhang piece; local z is the cut axis in both branches.
            if (_isLeft)
            {
                if (delta > 0) // falling block is left
                {
                    // Example: previous block spans z -1 to 1 and this one -0.5 to 1.5; Point4 of
                    // the previous block gives its max z 1 and Point3 of this one its min z -0.5,
                    // so deltaZ = 1.5 is the overlap, the overhang is 2 - 1.5 = 0.5 long centered
                    // at 1.25, and the kept block is 1.5 long centered at 0.25.
                    float deltaZ = previousBlockPoints.Point4.z - blockPoints.Point3.z;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - deltaZ);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z + (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, deltaZ);
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point4.z - deltaZ / 2);

                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, deltaZ, 1, true);
                    fallingBlockTextureOffset = 0.0f;
                    // Cases 1 to 4 in the four branches select the uncovered strip at the min-z,
                    // max-z, min-x and max-x end of the block below.
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 1);
                }
                else  // falling block is right
                {
                    // Mirror case with this block shifted toward -z: the overlap runs from the
                    // previous block's min z (Point3) to this block's max z (Point4), and the
                    // overhang is placed beyond the previous min z.
                    float deltaZ = blockPoints.Point4.z - previousBlockPoints.Point3.z;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - deltaZ);
                    fallingBlockPosition = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z - (fallingBlockSize.z / 2));

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, deltaZ);
                    transform.position = new Vector3(transform.position.x, transform.position.y, previousBlockPoints.Point3.z + deltaZ / 2);

                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);
                    fallingBlockTextureOffset = (deltaZ / 3);
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0, 0, 0, false);
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 2);
                }

                // Identity rotation matches this branch's yaw of 0, so the overhang's local z is
                // world z like the trimmed block.
                FallingBlock = GameObject.Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);
                FallingBlock.transform.localScale = fallingBlockSize;

                FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", topLeftTexture);
                FallingBlock.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", sideLeftTexture);
                FallingBlock.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", sideRightTexture);

                // Side textures tile once every 3 units: an overhang 1.5 wide on x gets a scale of
                // 0.5.
                FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3, 1);
                FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3, 1);
            }
            else
            {
                if (delta > 0) // falling block is left
                {
                    // Point2 of the previous block is its max x and Point3 of this block its min
                    // x, so deltaX is the overlap; it is written to local z because the 90 degree
                    // yaw maps local z onto world x.
                    float deltaX = previousBlockPoints.Point2.x - blockPoints.Point3.x;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - deltaX);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point2.x + (fallingBlockSize.z / 2), transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, deltaX);
                    transform.position = new Vector3(previousBlockPoints.Point2.x - deltaX / 2, transform.position.y, transform.position.z);

                    gameObject.GetComponent<TextureScaler>().SetOffset(fallingBlockSize.z, true);
                    fallingBlockTextureOffset = 0.0f;
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(0, 0, 0, false);
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 3);
                }
                else  // falling block is right
                {
                    // Mirror case toward -x: the overlap runs from the previous min x (Point3) to
                    // this block's max x (Point2).
                    float deltaX = blockPoints.Point2.x - previousBlockPoints.Point3.x;
                    fallingBlockSize = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - deltaX);
                    fallingBlockPosition = new Vector3(previousBlockPoints.Point3.x - (fallingBlockSize.z / 2), transform.position.y, transform.position.z);

                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, deltaX);
                    transform.position = new Vector3(previousBlockPoints.Point3.x + deltaX / 2, transform.position.y, transform.position.z);

                    gameObject.GetComponent<TextureScaler>().SetOffset(0, false);
                    gameObject.GetComponent<TextureScaler>().SetSideTextures(fallingBlockSize.z, deltaX, 1, true);
                    fallingBlockTextureOffset = (deltaX / 3);
                    spawnableArea = CheckForProp(previousBlockPoints, blockPoints, 4);
                }

                FallingBlock = GameObject.Instantiate(fallingBlockPrefab, fallingBlockPosition, Quaternion.identity);
                // Turned 90 degrees like the trimmed block so the overhang's local z, which holds
                // its length, lies along world x.
                FallingBlock.transform.localEulerAngles = new Vector3(0, 90, 0);
                FallingBlock.transform.localScale = fallingBlockSize;

                FallingBlock.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", topRightTexture);
                FallingBlock.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", sideRightTexture);
                FallingBlock.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", sideLeftTexture);

                FallingBlock.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(FallingBlock.transform.localScale.x / 3, 1);
                FallingBlock.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(FallingBlock.transform.localScale.z / 3, 1);
            }

            // Registered with TowerManager like the blocks themselves.
            TowerManager.instance.AddToBlockList(FallingBlock);

            usedBlockState = Block.UsedBlockState.FIT;
        }
        // Points are rebuilt after any move, snap or trim so listeners and the next block read the
        // final geometry.
        GetPoints();
        // Raised once per check; spawnableArea is repositioned only in the partial-fit branch, so
        // other outcomes pass it on as it was.
        BlockUsed.Invoke(usedBlockState, spawnableArea);
    }

    /// <summary>
    /// Block grows by 10% every activation
    /// </summary>
    public bool Resize()
    {
        // Each call adds 10% to x and z and clamps each at maxScale, e.g. 2.8 becomes 3.08 and is
        // clamped to 3; the result is false once both axes sit at maxScale, and y never changes.
        bool retValue = true;
        float x = transform.localScale.x;
        float z = transform.localScale.z;

        x += x * 0.1f;
        z += z * 0.1f;

        if (x >= maxScale)
        {
            x = maxScale;
        }
        if (z >= maxScale)
        {
            z = maxScale;
        }

        if (x == maxScale && z == maxScale) {
            retValue = false;
        }
        transform.localScale = new Vector3(x, transform.localScale.y, z);
        GetPoints();

        return retValue;
    }

    /// <summary>
    /// Rebuilds blockPoints from the collider's world bounds: Point1 is the max corner and Point7
    /// the min corner, Points 1 to 4 form the top face at (max x, max z), (max x, min z), (min x,
    /// min z), (min x, max z), and Points 5 to 8 lie directly below them in the same order.
    /// </summary>
    public void GetPoints()
    {

        if (_Collider == null)
        {
            _Collider = gameObject.GetComponent<BoxCollider>();
        }

        // Size is the world-space extent, which CheckBlockPosition halves for maxDelta.
        blockPoints.Size = _Collider.bounds.size;
        blockPoints.TopCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.max.y, _Collider.bounds.center.z);
        blockPoints.BottomCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.min.y, _Collider.bounds.center.z);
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
    /// Draws the twelve box edges from blockPoints with Debug.DrawLine; the vertical edges under
    /// Point4 and Point2 are drawn red and blue.
    /// </summary>
    private void DrawLines()
    {
        var lineColor = Color.green;
        Debug.DrawLine(blockPoints.Point4, blockPoints.Point1, lineColor);
        Debug.DrawLine(blockPoints.Point1, blockPoints.Point2, lineColor);
        Debug.DrawLine(blockPoints.Point2, blockPoints.Point3, lineColor);
        Debug.DrawLine(blockPoints.Point3, blockPoints.Point4, lineColor);
        Debug.DrawLine(blockPoints.Point8, blockPoints.Point5, lineColor);
        Debug.DrawLine(blockPoints.Point5, blockPoints.Point6, lineColor);
        Debug.DrawLine(blockPoints.Point6, blockPoints.Point7, lineColor);
        Debug.DrawLine(blockPoints.Point7, blockPoints.Point8, lineColor);
        Debug.DrawLine(blockPoints.Point4, blockPoints.Point8, Color.red);
        Debug.DrawLine(blockPoints.Point1, blockPoints.Point5, lineColor);
        Debug.DrawLine(blockPoints.Point2, blockPoints.Point6, Color.blue);
        Debug.DrawLine(blockPoints.Point3, blockPoints.Point7, lineColor);
    }

    void ShowBorder()
    {

    }

    /// <summary>
    /// Positions spawnableArea as a 1-unit-tall box on the uncovered strip of bottomBlock next to
    /// topBlock and returns it; the strip width is the distance from a bottom corner of topBlock to
    /// a top corner of bottomBlock, and only widths above 0.3 count.
    /// </summary>
    public GameObject CheckForProp(BlockPoints bottomBlock, BlockPoints topBlock, int _case = 1)
    {
        // Out-of-range cases leave spawnableArea untouched.
        if (_case < 1 || _case > 4)
        {
            Debug.LogError(_case + " is not a valid option, value must be between 1 and 4!");
            return spawnableArea;
        }

        float delta = 0.0f;
        Vector3 position = Vector3.zero;
        // position and size stay zero when no strip is wide enough, moving the area to the origin
        // with zero scale, which SpawnNext treats as no prop area.
        Vector3 size = Vector3.zero;

        // check if there is any space in the back of the top block
        if (_case == 1)
        {
            // Vector3.Distance is a full 3D distance and equals the strip width only when both
            // corners share x and y; e.g. bottom min z -1 and top min z -0.5 give a strip 0.5 long
            // centered at -0.75.
            delta = Vector3.Distance(topBlock.Point6, bottomBlock.Point2);

            if (delta > 0.3f)
            {
                size = new Vector3(topBlock.Size.x, 1, delta);
                position = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point3.z + (size.z / 2));
                debugArea = true;
            }
        }
        // check if there is any space in the front of the base block
        else if (_case == 2)
        {
            // Strip at the max-z end, from this block's max z (Point5) to the bottom block's max z
            // (Point1), centered half its width inside that edge.
            delta = Vector3.Distance(bottomBlock.Point1, topBlock.Point5);

            if (delta > 0.3f)
            {
                size = new Vector3(topBlock.Size.x, 1, delta);
                position = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point4.z - (size.z / 2));
                debugArea = true;
            }
        }
        // check if there is any space to the right of the base block
        else if (_case == 3)
        {
            // Strip at the min-x end, between the min-x, min-z bottom corner of the top block
            // (Point7) and the matching top corner of the bottom block (Point3).
            delta = Vector3.Distance(topBlock.Point7, bottomBlock.Point3);

            if (delta > 0.3f)
            {
                size = new Vector3(delta, 1, topBlock.Size.z);
                position = new Vector3(bottomBlock.Point3.x + (size.x / 2), topBlock.BottomCenter.y, topBlock.TopCenter.z);
                debugArea = true;
            }
        }
        // check if there is any space to the left of the base block
        else if (_case == 4)
        {
            // Strip at the max-x end; its center lies half the width beyond the top block's max x.
            delta = Vector3.Distance(bottomBlock.Point2, topBlock.Point6);

            if (delta > 0.3f)
            {
                size = new Vector3(delta, 1, topBlock.Size.z);
                position = new Vector3(topBlock.Point6.x + (size.x / 2), topBlock.BottomCenter.y, topBlock.TopCenter.z);
                debugArea = true;
            }
        }

        spawnableArea.transform.position = position;
        spawnableArea.transform.localScale = size;

        return spawnableArea;
    }

    /// <summary>
    /// Draws the two diagonals of the area's footprint at its y as a red cross, treating its
    /// position as the center and its scale as the size, as CheckForProp sets them.
    /// </summary>
    private void DrawSpawnAreaDebug()
    {
        if (spawnableArea != null)
        {
            Debug.DrawLine(new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2), new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);
            Debug.DrawLine(new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2), new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);
        }
        else
        {
            debugArea = false;
        }
    }
}
