/*
 * Drives one block of a stacking tower: the block slides back and forth above the block below, is
 * dropped, and is judged against that block's top face. PlaceBlock positions and textures it and
 * sets MOVING. Update then ping-pongs it along one horizontal axis. SetState(FALLING) stops it and
 * runs CheckBlockPosition, which snaps it on for a perfect fit, lets it drop whole on a miss, or
 * shatters it into four pieces. All placement maths reads a BlockPoints snapshot of the collider
 * bounds, which GetPoints must refresh after any move or scale, and the verdict goes out through
 * BlockUsed together with the reusable spawnableArea object.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProBlock : MonoBehaviour
{
    public enum BlockState
    {
        NOT_USED, MOVING, FALLING, DISABLED, STARTING_BASE
    }

    public enum UsedBlockState
    {
        FIT, PERFECT_FIT, FELL
    }

    public class UsedBlockEvent : UnityEvent<UsedBlockState, GameObject>
    {

    }

    public class GameObjectEvent : UnityEvent<GameObject>
    {

    }

    /// <summary>
    /// Update acts only on MOVING, and STARTING_BASE keeps a missed block from being handed to
    /// gravity in CheckBlockPosition.
    /// </summary>
    [HideInInspector]
    public BlockState blockState;
    public bool isStartingBase;
    public GameObject fallingBlockPrefab;
    public GameObject Border;
    public ColorManager.HSVColor blockColor;
    [HideInInspector]
    public UsedBlockState usedBlockState;
    /// <summary>
    /// Upper bound for the x and z scale in Resize; once both axes reach it, Resize reports that no
    /// further growth is possible.
    /// </summary>
    public float maxScale = 3f;
    private Rigidbody _RB;
    private BoxCollider _Collider;
    /// <summary>
    /// Slide axis: true slides along world z at rotation 0, false slides along world x at rotation
    /// 90 about y.
    /// </summary>
    private bool _isLeft = true;
    private float time;
    private int direction = -1;
    private float _blockSpeed = 3f;
    private float sizeX = 1f;
    private float sizeZ = 1f;
    /// <summary>
    /// Far end of the slide; moveBlock sweeps from here to 9 units back along the slide axis.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;
    private Vector3 endPosition = Vector3.zero;
    private Transform previousBlockTransform;
    private GameObject FallingBlock;
    private Vector3 fallingBlockSize;
    private Vector3 fallingBlockPosition;
    private bool blockFell;
    //Texturas
    private Renderer renderer;
    private float fallingBlockTextureOffset;
    private Texture topLeftTexture;
    private Texture topRightTexture;
    private Texture sideLeftTexture;
    private Texture sideRightTexture;

    /// <summary>
    /// Raised at the end of each CheckBlockPosition with the verdict and the spawnableArea object.
    /// </summary>
    public UsedBlockEvent BlockUsed = new UsedBlockEvent();

    //Props spawn
    public BlockPoints previousBlockPoints;
    /// <summary>
    /// Empty object created in Awake and reused for every prop-area result; its position and scale
    /// carry the area.
    /// </summary>
    private GameObject spawnableArea;
    private bool debugArea = true;
    public BlockPoints blockPoints;



    private void Awake()
    {
        // The body starts kinematic so code alone moves the block until a miss turns physics on.
        _RB = gameObject.GetComponent<Rigidbody>();
        _RB.isKinematic = true;
        _Collider = gameObject.GetComponent<BoxCollider>();
        // BlockPoints must exist before GetPoints, which writes into it.
        blockPoints = new BlockPoints();
        GetPoints();
        renderer = GetComponent<Renderer>();
        if (isStartingBase)
        {
            blockState = BlockState.STARTING_BASE;
        }
        spawnableArea = new GameObject();
        if(WeatherRandomizer.WeatherState == WeatherRandomizer.Weather.RAINY)
            transform.GetChild(0).gameObject.SetActive(true);

    }

    public void PlaceBlock(Texture topLeftText, Texture topRightText, Texture sideLeftText, Texture sideRightText, float height, Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {

        Debug.Log(lastBlockTransform);
        topLeftTexture = topLeftText;
        topRightTexture = topRightText;
        sideLeftTexture = sideLeftText;
        sideRightTexture = sideRightText;
        _isLeft = isLeft;
        previousBlockPoints = prevBlockPoints;

        if (isLeft)
        {
            // Scale x and z are swapped while the rotation alternates between 0 and 90 about y, so
            // when the block below has the other rotation the world footprint matches: a block
            // below at rotation 0 with scale (2, 1, 3) covers 2 by 3, and this block at 90 with
            // scale (3, 1, 2) covers the same 2 by 3.
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
            // One block height up and 4.5 along +z from the centre below, so the 9-unit sweep is
            // centred on that block.
            gameObject.transform.position = new Vector3(lastBlockTransform.position.x, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z + 4.5f);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            startPosition = gameObject.transform.position;
            endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 9);
            // Material slots 0, 1 and 2 get the top texture and the two side textures, with the
            // side pair swapped between the two directions.
            renderer.materials[0].SetTexture("_MainTex", topLeftTexture);
            renderer.materials[1].SetTexture("_MainTex", sideLeftTexture);
            renderer.materials[2].SetTexture("_MainTex", sideRightTexture);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(lastBlockTransform.localScale.z, lastBlockTransform.localScale.y, lastBlockTransform.localScale.x);
            gameObject.transform.position = new Vector3(lastBlockTransform.position.x + 4.5f, lastBlockTransform.position.y + lastBlockTransform.localScale.y, lastBlockTransform.position.z);
            gameObject.transform.localEulerAngles = new Vector3(0, 90, 0);
            startPosition = gameObject.transform.position;
            endPosition = new Vector3(startPosition.x - 9, startPosition.y, startPosition.z);
            renderer.materials[0].SetTexture("_MainTex", topRightTexture);
            renderer.materials[1].SetTexture("_MainTex", sideRightTexture);
            renderer.materials[2].SetTexture("_MainTex", sideLeftTexture);
        }
        blockState = BlockState.MOVING;
        _blockSpeed = blockSpeed;
        time = 0f;
        // Both the block and its area object are registered with TowerManager.
        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);
    }

    public void PlaceReviveBlock(Texture topLeftText, Texture topRightText, Texture sideLeftText, Texture sideRightText, float height, Transform lastBlockTransform, BlockPoints prevBlockPoints, float blockSpeed = 1f, bool isLeft = true)
    {
        topLeftTexture = topLeftText;
        topRightTexture = topRightText;
        sideLeftTexture = sideLeftText;
        sideRightTexture = sideRightText;
        _isLeft = isLeft;
        previousBlockPoints = prevBlockPoints;

        // Copies the scale and x/z of the block below at the given height, so it sits squarely on
        // that block.
        gameObject.transform.localScale = lastBlockTransform.localScale;
        gameObject.transform.position = new Vector3(lastBlockTransform.transform.position.x, height, lastBlockTransform.transform.position.z);
        if (isLeft)
        {

            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z - 9);
        }
        else
        {

            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            endPosition = new Vector3(startPosition.x - 9, startPosition.y, startPosition.z);
        }
        startPosition = gameObject.transform.position;
        renderer.materials[0].SetTexture("_MainTex", topLeftTexture);
        renderer.materials[1].SetTexture("_MainTex", sideLeftTexture);
        renderer.materials[2].SetTexture("_MainTex", sideRightTexture);
        usedBlockState = UsedBlockState.FIT;

        // STARTING_BASE keeps Update from sliding it and keeps physics off in CheckBlockPosition
        // even on a miss.
        blockState = BlockState.STARTING_BASE;
        _blockSpeed = blockSpeed;
        time = 0f;
        TowerManager.instance.AddToBlockList(gameObject);
        TowerManager.instance.AddToBlockList(spawnableArea);

        // Physics is turned off so the placed block does not drop.
        _RB.isKinematic = true;
        _RB.useGravity = false;
    }

    void Update()
    {
        if (blockState == BlockState.MOVING)
        {
            moveBlock(_isLeft);
        }

    }  

    private void moveBlock(bool isLeft)
    {
        // time is reset to 0 in PlaceBlock, so every block starts its sweep at startPosition.
        time = time + Time.deltaTime;
        if (isLeft)
        {
            // PingPong turns time*speed into a repeating 0→1→0 factor that Lerp maps onto the
            // 9-unit sweep: at speed 1 and time 1.5 the factor is 0.5, putting the block 4.5 back,
            // right over the centre below. Each one-way pass takes 1/speed seconds.
            transform.position = new Vector3(transform.position.x, transform.position.y, Mathf.Lerp(startPosition.z, startPosition.z - 9f, Mathf.PingPong(time * _blockSpeed, 1)));
        }
        else
        {
            transform.position = new Vector3(Mathf.Lerp(startPosition.x, startPosition.x - 9f, Mathf.PingPong(time * _blockSpeed, 1)), transform.position.y, transform.position.z);
        }

    }

    public void SetState(BlockState state)
    {
        blockState = state;

        // Dropping recomputes the bounds where the block stopped and then judges it; other states
        // only store the value.
        if (state == BlockState.FALLING)
        {
            GetPoints();
            if (state != BlockState.STARTING_BASE)
                CheckBlockPosition(false);
        }
    }

    /// <summary>
    /// maxDelta is the largest centre offset that still overlaps: half the previous size plus
    /// half this size on the slide axis. With sizes 3 and 3, any offset up to 3 lands.
    /// </summary>
    public void CheckBlockPosition(bool isRevive)
    {
        float maxDelta;
        float delta;

        // On revive the tolerance is a fixed 1 unit instead of the overlap width.
        if (isRevive)
        {
            //são fits mesmo assim
            maxDelta = 1;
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
                maxDelta = previousBlockPoints.Size.z / 2 + blockPoints.Size.z / 2;
                delta = blockPoints.BottomCenter.z - previousBlockPoints.TopCenter.z;
            }
            else
            {
                maxDelta = previousBlockPoints.Size.x / 2 + blockPoints.Size.x / 2;
                delta = blockPoints.BottomCenter.x - previousBlockPoints.TopCenter.x;
            }
        }
        // Past the overlap width the block misses entirely; it stays whole and is given gravity
        // unless it is a starting base.
        if (Mathf.Abs(delta) > maxDelta)
        {
            _RB.velocity = Vector3.zero;
            if (blockState != BlockState.STARTING_BASE)
            {
                _RB.isKinematic = false;
                _RB.useGravity = true;
            }
            ComboManager.instance.OnNotPerfect();
            usedBlockState = UsedBlockState.FELL;
        }

        else if (Mathf.Abs(delta) <= 0.25f && blockPoints.Size.z > 0.25f || isRevive)
        {
            transform.position = new Vector3(previousBlockPoints.TopCenter.x, transform.position.y, previousBlockPoints.TopCenter.z);
            Border.SetActive(true);
            usedBlockState = UsedBlockState.PERFECT_FIT;
        }
        else
        {

            // Any landing that overlaps but is off by more than 0.25 shatters (sizes 3 and 3 with
            // offset 1 end here): four pieces, each half the block's x and z scale, are spawned at
            // the four quarter positions around its centre.
            Vector3 fallingBlockSize = new Vector3(transform.localScale.x / 2, transform.localScale.y, transform.localScale.z / 2);
            for (int i = 0; i < 4; i++)
            {
                GameObject GO = Instantiate(fallingBlockPrefab, transform.position, Quaternion.identity);
                GO.transform.localScale = fallingBlockSize;
                if (i == 0)
                {
                    GO.transform.position = transform.position + new Vector3(fallingBlockSize.x, 0, fallingBlockSize.z) / 2;
                }
                if (i == 1)
                {
                    GO.transform.position = transform.position + new Vector3(-fallingBlockSize.x, 0, fallingBlockSize.z) / 2;
                }
                if (i == 2)
                {
                    GO.transform.position = transform.position - new Vector3(-fallingBlockSize.x, 0, fallingBlockSize.z) / 2;
                }
                if (i == 3)
                {
                    GO.transform.position = transform.position - new Vector3(fallingBlockSize.x, 0, fallingBlockSize.z) / 2;
                }
                GO.transform.localEulerAngles = new Vector3(0, 0, 0);
                // The explosion centre is random within 0.5 of the block centre in x and z, with
                // force 8 to 13, radius 1 and an upward modifier of 0.5 to 1, applied as an
                // impulse.
                Vector3 fallingForcePosition = new Vector3(Random.Range(transform.position.x-.5f, transform.position.x + .5f), transform.position.y, Random.Range(transform.position.z-.5f, transform.position.z + .5f));
                float fallingForce = Random.Range(8f, 13f);
                GO.GetComponent<Rigidbody>().AddExplosionForce(fallingForce, fallingForcePosition, 1, Random.Range(.5f, 1f), ForceMode.Impulse);


                GO.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", topRightTexture);
                GO.GetComponent<Renderer>().materials[1].SetTexture("_MainTex", sideRightTexture);
                GO.GetComponent<Renderer>().materials[2].SetTexture("_MainTex", sideLeftTexture);
                // Side tiling follows piece size divided by 3, so a 1.5-wide piece shows half the
                // texture width.
                GO.GetComponent<Renderer>().materials[1].mainTextureScale = new Vector2(GO.transform.localScale.x/3, 1);
                GO.GetComponent<Renderer>().materials[2].mainTextureScale = new Vector2(GO.transform.localScale.z/3, 1);
                TowerManager.instance.AddToBlockList(GO);
            }
            ComboManager.instance.DieFlash();
            ComboManager.instance.OnNotPerfect();
            // The block is hidden, not destroyed; the manager's revive path reactivates it.
            gameObject.SetActive(false);
            JalreTo.Audio.instance.playName("DeadFlash");
            CameraController.instance.ShakeProMode();

            usedBlockState = UsedBlockState.FELL;
        }
        // Bounds are refreshed after a possible snap so listeners read the final position.
        GetPoints();
        BlockUsed.Invoke(usedBlockState, spawnableArea);
    }

    public bool Resize()
    {
        bool hasToGrow = true;
        float newX = transform.localScale.x;
        float newZ = transform.localScale.z;
        // Both axes grow by 10% and are clamped, so 2.8 becomes 3.08 and then 3; the exact
        // equality test works because clamping assigns maxScale itself.
        newX = newX + (newX * 0.1f);
        newZ = newZ + (newZ * 0.1f);

        if (newX >= maxScale) { newX = maxScale; }
        if (newZ >= maxScale) { newZ = maxScale; }
        if (newX == maxScale && newZ == maxScale) { hasToGrow = false; }
        transform.localScale = new Vector3(newX, transform.localScale.y, newZ);
        // Points are refreshed so later overlap checks use the grown size.
        GetPoints();
        return hasToGrow;
    }

    /// <summary>
    /// Renders 8 points for collision calculation
    /// You can have access from the Blockpoints data struct
    /// Values: Size, TopCenter, BottomCenter, Point1, Point2, Point3, Point4, Point5, Point6, Point7, Point8.
    /// </summary>
    public void GetPoints() 
    {
        // The collider is fetched here if it is not cached yet.
        if (_Collider == null)
        {
            _Collider = gameObject.GetComponent<BoxCollider>();
        }
        // These are the collider's world-space axis-aligned bounds, so x and z are world axes
        // whatever the block's rotation.
        blockPoints.Size = _Collider.bounds.size;
        blockPoints.TopCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.max.y, _Collider.bounds.center.z);
        blockPoints.BottomCenter = new Vector3(_Collider.bounds.center.x, _Collider.bounds.min.y, _Collider.bounds.center.z);
        // Point7 is the minimum corner and Point1 the maximum. Points 1 to 4 lie on the top face
        // at (maxX, maxZ), (maxX, minZ), (minX, minZ) and (minX, maxZ), and each Point n+4 lies
        // directly below Point n.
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
    /// Draws the debug lines between each point of the BlockPoint struct of the current block
    /// </summary>
    private void DrawLines()
    {
        Color green = Color.green;
        // The first four lines trace the top face, the next four the bottom face and the last four
        // the vertical edges; the 4–8 edge is red and the 2–6 edge blue.
        Debug.DrawLine(blockPoints.Point4, blockPoints.Point1, green);
        Debug.DrawLine(blockPoints.Point1, blockPoints.Point2, green);
        Debug.DrawLine(blockPoints.Point2, blockPoints.Point3, green);
        Debug.DrawLine(blockPoints.Point3, blockPoints.Point4, green);
        Debug.DrawLine(blockPoints.Point8, blockPoints.Point5, green);
        Debug.DrawLine(blockPoints.Point5, blockPoints.Point6, green);
        Debug.DrawLine(blockPoints.Point6, blockPoints.Point7, green);
        Debug.DrawLine(blockPoints.Point7, blockPoints.Point8, green);
        Debug.DrawLine(blockPoints.Point4, blockPoints.Point8, Color.red);
        Debug.DrawLine(blockPoints.Point1, blockPoints.Point5, green);
        Debug.DrawLine(blockPoints.Point2, blockPoints.Point6, Color.blue);
        Debug.DrawLine(blockPoints.Point3, blockPoints.Point7, green);

    }

    private void ShowBorder()
    {
    }

    /// <summary>
    /// Check if there is empty space between the two blocks and returns the area of this space as a GameObject.
    /// If there is no empty space it will return a GameObject with Vector3.zero position value. 
    /// </summary>
    /// <param name="bottomBlock">The block below the prop spawn area, commonly the last block</param>
    /// <param name="topBlock">The block above the prop spawn area, commonly the current block</param>
    /// <param name="_case">The side of the prop that the calculation must be made, it has to be a valid option (1 to 4).</param>
    /// <returns>The spawnable area</returns>
    public GameObject CheckForProp(BlockPoints bottomBlock, BlockPoints topBlock, int _case = 1)
    {
        // An out-of-range case logs an error and returns the area as last set.
        if(_case < 1 || _case > 4)
        {
            Debug.LogError(_case + " is not a valid option, value must be between 1 and 4!");
            return spawnableArea;
        }
        float width = 0f;
        Vector3 pos = Vector3.zero;
        Vector3 scl = Vector3.zero;
        if (_case == 1)
        {
            // Straight 3D distance between the corners at max x and min z on the top block's
            // bottom and the bottom block's top; when the faces touch and the x edges line up, it
            // is just the z gap. The strip spans the top block's x size and starts at the bottom
            // block's min z.
            width = Vector3.Distance(topBlock.Point6, bottomBlock.Point2);
            // A gap of 0.30 or less leaves pos and scl at zero, which callers read as no area.
            if (width > 0.30f)
            {
                scl = new Vector3(topBlock.Size.x, 1, width);
                pos = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point3.z + scl.z / 2);
                debugArea = true;
            }
        }
        else if (_case == 2)
        {
            // Same as case 1 at the max-z edge, with the strip ending at the bottom block's max z.
            width = Vector3.Distance(bottomBlock.Point1, topBlock.Point5);
            if (width > 0.30f)
            {
                scl = new Vector3(topBlock.Size.x, 1, width);
                pos = new Vector3(topBlock.TopCenter.x, topBlock.BottomCenter.y, bottomBlock.Point4.z - scl.z / 2);
                debugArea = true;
            }
        }
        else if (_case == 3)
        {
            // Measured along x between the min-x, min-z corners: a bottom min x of -3 and a top
            // min x of -1.5 give width 1.5, an area centred at x -2.25.
            width = Vector3.Distance(topBlock.Point7, bottomBlock.Point3);
            if (width > 0.30f)
            {
                scl = new Vector3(width, 1, topBlock.Size.z);
                pos = new Vector3(bottomBlock.Point3.x + scl.x / 2, topBlock.BottomCenter.y, topBlock.TopCenter.z);
                debugArea = true;
            }
        }
        else if (_case == 4)
        {
            // Strip along x starting at the top block's max x and extending the gap width.
            width = Vector3.Distance(bottomBlock.Point2, topBlock.Point6);
            if (width > 0.30f)
            {
                scl = new Vector3(width, 1, topBlock.Size.z);
                pos = new Vector3(topBlock.Point6.x + scl.x / 2, topBlock.BottomCenter.y, topBlock.TopCenter.z);
                debugArea = true;
            }
        }
        // The shared object is overwritten, so each call replaces the previous result.
        spawnableArea.transform.position = pos;
        spawnableArea.transform.localScale = scl;
        return spawnableArea;
    }

    private void DrawSpawnAreaDebug()
    {
        if (spawnableArea != null)
        {
            // Draws the two diagonals of the area rectangle at its height.
            Debug.DrawLine(new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2), new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);
            Debug.DrawLine(new Vector3(spawnableArea.transform.position.x + spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z - spawnableArea.transform.localScale.z / 2), new Vector3(spawnableArea.transform.position.x - spawnableArea.transform.localScale.x / 2, spawnableArea.transform.position.y, spawnableArea.transform.position.z + spawnableArea.transform.localScale.z / 2), Color.red);
        }
        else
        {
            debugArea = false;
        }
    }
}
