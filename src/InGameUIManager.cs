/*
 * Each frame, keeps HighScoreIndicator over currentBlock's on-screen position. It converts that
 * position through the main camera into UI camera pixels.
 */
using UnityEngine;

public class InGameUIManager : MonoBehaviour 
{
	public Camera MainCamera;

	public Camera UICamera;

	public GameObject NextTargetIndicator;

	public GameObject HighScoreIndicator;

	public GameObject currentBlock;

	public void PlaceAt(GameObject block)
	{

	}

	void Update()
	{
		if(currentBlock!=null)
		{
			Vector3 pos = MainCamera.WorldToScreenPoint(currentBlock.transform.position);
			Vector3 moveVector = new Vector3(pos .x / Screen.width, pos.y / Screen.height,0);
			// The screen fraction becomes an offset from the UI camera's centre. A block in the
			// middle of the screen gives (0.5, 0.5) and lands at 0,0.
			HighScoreIndicator.transform.localPosition = new Vector3(this.UICamera.pixelWidth * moveVector.x - this.UICamera.pixelWidth / 2, this.UICamera.pixelHeight * moveVector.y - this.UICamera.pixelHeight / 2, 0);
			
		}
	}
}
