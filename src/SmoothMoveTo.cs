/*
 * Eases a transform toward an end point, and a camera's orthographic size toward a target, inside
 * Update. A callback runs when each one finishes. Move and Resize only store the endpoints and
 * speeds, reset their timer and raise a flag, so both animations can run at once. Calling either
 * method again restarts that animation from the new start.
 */
using UnityEngine;

public class SmoothMoveTo : MonoBehaviour
{
	public delegate void OnEndMovement();
	public delegate void OnEndResize();

    Vector3 movementStartPos = Vector3.zero;
    Vector3 movementEndPos = Vector3.zero;

	OnEndMovement OnEndCallback = null;
	OnEndResize OnEndResizeCallback = null;

	bool isMoving = false;
	float movementTime = 0f;
	float x_speed;
	float y_speed;

	bool isResizing = false;
	float resizeStart;
	float resizeEnd;
	float resizeTime = 0f;
	float resizeSpeed;

	Camera cam;

	void Update()
	{
		if (isMoving)
		{
			// The time runs from 0 until the slower axis reaches the end point, e.g. 2 s for a
			// speed of 0.5.
			if (movementTime * Mathf.Min(x_speed, y_speed) < 1f) { movementTime += Time.deltaTime; }
			else { movementTime = 1f / Mathf.Min(x_speed, y_speed); }

			// SmoothStep clamps its parameter at 1. With a speed of 2 an axis arrives after 0.5 s,
			// and the z axis follows x_speed.
			transform.position = new Vector3(Mathf.SmoothStep (movementStartPos.x, movementEndPos.x, movementTime * x_speed),
				Mathf.SmoothStep (movementStartPos.y, movementEndPos.y, movementTime * y_speed), 
				Mathf.SmoothStep (movementStartPos.z, movementEndPos.z, movementTime* x_speed));

			// Pinning the timer at 1 divided by the slower speed makes every axis parameter reach
			// at least 1. SmoothStep then returns the exact end values, so this equality test does
			// end the move. The callback must be non-null.
			if (transform.position == movementEndPos)
			{
				movementTime = 0f;
				isMoving = false;
				OnEndCallback();
			}
		}

		if (isResizing)
		{
			if (resizeTime * resizeSpeed < 1f) { resizeTime += Time.deltaTime; }
			else { resizeTime = 1f / resizeSpeed; }

			// Follows the same timing as movement: a resSpeed of 0.5 reaches finalSize after 2 s,
			// and the callback must be non-null.
			cam.orthographicSize = Mathf.SmoothStep (resizeStart, resizeEnd, resizeTime * resizeSpeed);

			if (cam.orthographicSize == resizeEnd)
			{
				resizeTime = 0f;
				isResizing = false;

				OnEndResizeCallback();
			}
		}
    }

	public void Move(Vector3 start, Vector3 end, OnEndMovement callback, float xSpeed = 1f, float ySpeed = 1f){
		OnEndCallback = callback;

		movementTime = 0f;
		movementStartPos = start;
		movementEndPos = end;
		x_speed = xSpeed;
		y_speed = ySpeed;
		isMoving = true;
    }
	/// <summary>
	/// A no-op whose signature fits both OnEndMovement and OnEndResize, for callers that need
	/// nothing done at the end.
	/// </summary>
	public void doNothing()
	{
	}

	public void Resize(float finalSize, float resSpeed, OnEndResize callback)
	{
		OnEndResizeCallback = callback;

		// Resize needs a Camera on this same GameObject, and it fetches that Camera on each call.
		cam = gameObject.GetComponent<Camera>();

		isResizing = true;
		resizeStart = cam.orthographicSize;
		resizeEnd = finalSize;
		resizeTime = 0f;
		resizeSpeed = resSpeed;
	}
}
