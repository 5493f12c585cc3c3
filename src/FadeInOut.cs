/*
 * On each enable, fades the renderer's _Transparency from 0 to 1 over 0.3s. The first tween's
 * completion then starts a second fade back to 0 over 0.4s.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour 
{
	public bool setSize = false;

	Renderer renderer;

	void OnEnable () 
	{
		if(setSize)
		{
			SetSize();
		}
		renderer = GetComponent<Renderer>();
		iTween.ValueTo(gameObject, iTween.Hash("from",0f,"to",1f,"time",0.3f,"easetype",iTween.EaseType.easeInCubic,"onupdate","UpdateTransparency", "oncomplete", "TurnOffTransparency"));	
	}

	float UpdateTransparency(float t)
	{
		renderer.material.SetFloat("_Transparency",t);
		return t;
	}

	void TurnOffTransparency()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from",1f,"to",0f,"time",0.4f,"easetype",iTween.EaseType.easeOutCubic,"onupdate","UpdateTransparency"));	
	}

	void SetSize()
	{
		Vector3 scale = gameObject.transform.parent.transform.localScale;
		// Makes the object 0.2 larger than its parent in each scaled axis. A parent x scale of 2
		// gives 1.1 here, so the result is 2.2 wide. The parent's z scale feeds this object's y.
		transform.localScale = new Vector3((scale.x+0.2f)/scale.x,(scale.z+0.2f)/scale.z,transform.localScale.z);
	}
}
