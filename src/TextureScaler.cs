/*
 * Keeps a block's texture tiling in step with its scale, and shifts a side texture when the block
 * is cut. Material 0's offset is what GetOffset reports. Materials 1 and 2 tile by the x and z
 * scale respectively. The offset methods may be called before Start, so they fetch the renderer
 * lazily. SetSideTextures uses the renderer directly and so relies on Start or one of those
 * methods having run.
 */
using UnityEngine;

public class TextureScaler : MonoBehaviour {

    [Range(0f, 1f)]
    public float xOffset, yOffset;

    [Range(0, 10)]
    public float xScale = 1f;
    [Range(0, 10)]
    public float yScale = 1f;

    public Vector3 prefabInitScale = new Vector3(3f, 0.5f, 3f);

    private float xScaleRatio, yScaleRatio;

    private Vector3 currentScale;
    private Renderer _renderer;

    void Start()
    {
        // Start overwrites any inspector values with zero offset and unit scale.
        xOffset = 0f;
        yOffset = 0f;
        xScale = 1f;
        yScale = 1f;

        currentScale = transform.localScale;
        _renderer = GetComponent<Renderer>();

        // Side textures repeat once per 3 units of length, so an x scale of 1.5 gives a tiling of
        // 0.5.
        _renderer.materials[1].mainTextureScale = new Vector2(transform.localScale.x / 3f, 1f);
        _renderer.materials[2].mainTextureScale = new Vector2(transform.localScale.z / 3f, 1f);
    }

    void Update()
    {

    }

    public void SetInitialOffset(float x, float y, bool isLeft)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        xOffset = x;
        yOffset = y;
    }

    public Vector2 GetOffset()
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        return _renderer.materials[0].mainTextureOffset;
    }

    public void SetOffset(float removedLength, bool setOffset = false)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        if (setOffset)
        {
            xOffset = _renderer.materials[0].mainTextureOffset.x;
            // The removed length is expressed in 3-unit texture repeats, so removing 1.5 gives
            // 0.5.
            yOffset = removedLength / 3f;
        }
    }

    public void SetSideTextures(float removedDistace = 0f, float newSize = 0f, float sign = 0f, bool setOffset = false)
    {
        _renderer.materials[1].mainTextureScale = new Vector2(transform.localScale.x / 3f, 1f);
        _renderer.materials[2].mainTextureScale = new Vector2(transform.localScale.z / 3f, 1f);

        if (setOffset)
        {
            float originalTextOffset = _renderer.materials[2].mainTextureOffset.x;

            // The cut is measured against the new size and wrapped into the range [0, 1). Removing
            // 4.5 from a size of 3 gives 1.5, which wraps to 0.5.
            float normalizedDistance = removedDistace / newSize;

            if (normalizedDistance >= 1f) { normalizedDistance -= Mathf.Floor(normalizedDistance); }

            // This reads back the tiling set just above, which is z scale divided by 3. With a z
            // of 3 and a sign of -1, the offset therefore moves by -0.5.
            float currentTextScale = _renderer.materials[2].mainTextureScale.x;

            _renderer.materials[2].mainTextureOffset = new Vector2(originalTextOffset + (normalizedDistance * sign) * currentTextScale, 0f);
        }

        
    }
}
