/*
 * While isFixed is false, moves the object smoothly back and forth in x and y around its start
 * position and leaves z unchanged. Each axis has its own speed and range.
 */
using UnityEngine;

public class BackAndForth : MonoBehaviour {

    public float xSpeed;
    public float ySpeed;
    public float yRange;
    public float xRange;
    private float xOrigin, yOrigin;

    public bool reverseDirection = false;

    public bool isFixed = true;

    // Use this for initialization
    void Start()
    {
        // Origin is taken once at Start, so the motion centres on where the object was placed.
        xOrigin = transform.position.x;
        yOrigin = transform.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isFixed)
        {
            if (!reverseDirection)
            {
                // PingPong gives 0→1→0, and SmoothStep eases the ends. With xSpeed 0.5, xRange 2
                // and origin 0, x is -2 at t=0, 2 at t=2 and -2 again at t=4.
                transform.position = new Vector3(Mathf.SmoothStep(xOrigin - xRange, xOrigin + xRange, Mathf.PingPong(Time.time * xSpeed, 1.0f)),
                                               Mathf.SmoothStep(yOrigin - yRange, yOrigin + yRange, Mathf.PingPong(Time.time * ySpeed, 1.0f)),
                                                        transform.position.z);
            }
            else
            {
                // Swapped endpoints start each axis at +range, mirroring the normal path.
                transform.position = new Vector3(Mathf.SmoothStep(xOrigin + xRange, xOrigin - xRange, Mathf.PingPong(Time.time * xSpeed, 1.0f)),
                                               Mathf.SmoothStep(yOrigin + yRange, yOrigin - yRange, Mathf.PingPong(Time.time * ySpeed, 1.0f)),
                                                        transform.position.z);
            }
        }
    }
}
