/*
 * Moves and zooms an orthographic camera as the tower grows. Awake caches the camera's starting
 * position and size so that reset and revive can return to them. Other managers reach the camera
 * through the static instance that Awake sets.
 */
using UnityEngine;
using System.Collections;



public class CameraController : MonoBehaviour 
{
	private SmoothMoveTo movement;
	private Camera cam;
	private Vector3 camStartPos;
	private float camStartSize;
	public static CameraController instance;	

	void Awake()
	{
		movement = GetComponent<SmoothMoveTo>();
		cam = GetComponent<Camera>();
		camStartPos = transform.position;
		camStartSize = cam.orthographicSize;
		instance = this;
	}

	public void OnBlockFell()
	{
		// The zoom target scales with tower height and is capped at 9. Height 8 gives 6, and
		// height 14 gives 10.5, which is cut to 9. If a fall needs no wider view, the game ends at
		// once. Otherwise die is handed to Resize.
		float cameraSize = GameManager.instance.blockManager.currentHeight*0.75f;
		if(cameraSize>cam.orthographicSize)
		{
			if(cameraSize>9)
			{
				cameraSize = 9;
			}
			movement.Resize(cameraSize,2,GameManager.instance.die);
			movement.Move(cam.transform.position,new Vector3(cam.transform.position.x,GameManager.instance.blockManager.currentHeight-0.75f+camStartPos.y,cam.transform.position.z),movement.doNothing,1,2);
		}
		else
		{
			GameManager.instance.GameOver();
		}
	}

	public void OnBlockPlaced()
	{
		Vector3 tiltOffset = GameManager.instance.blockManager.activeBlock.transform.position - GameManager.instance.blockManager.previousBlock.transform.position;
		// The camera follows only when it sits lower than its starting offset above the tower top.
		// It shifts x and z by how far the new block landed from the one below it.
		if(cam.transform.position.y-GameManager.instance.blockManager.currentHeight < camStartPos.y)
		{
			movement.Move(cam.transform.position,new Vector3(cam.transform.position.x+tiltOffset.x,camStartPos.y+GameManager.instance.blockManager.currentHeight,cam.transform.position.z+tiltOffset.z),movement.doNothing,1,1);
		}	
	}

	public void ShakeProMode()
	{
		Hashtable shakeHash = new Hashtable();
		shakeHash.Add("amount", new Vector3(0.5f,0.5f,0));
		shakeHash.Add("time", 0.1f);
		iTween.ShakeRotation(this.gameObject, shakeHash);
	}

	public void OnReset()
	{
		cam.transform.position = camStartPos;
		cam.orthographicSize = camStartSize;
	}

	public void OnRevive()
	{
		movement.Resize(camStartSize,2,movement.doNothing);
	}
}
