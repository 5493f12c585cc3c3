/*
 * Swaps in FlipBlockManager and shows the flip tutorial until the PlayerPrefs flag flipTuto is
 * set. FinishTutorial sets the flag before base.FinishTutorial calls play, so the second play
 * starts the game.
 */
using UnityEngine;

using JalreTo;
public class FlipGameManager : GameManager 
{
	public override void Awake()
	{
		base.Awake();
		GameManager.instance = this;
		blockManager = new FlipBlockManager ();
	}

	public override void play()
	{
		if(PlayerPrefs.GetInt("flipTuto",0)== 0)
		{
			StartTutorial();
		}
		else
		{
			base.play();
		}
	}

	private void StartTutorial()
	{
		PopupManager.instance.showPopup<Popup_Tutorial>();
		Popup_Tutorial.instance.SetType(Popup_Tutorial.TutoType.flip);
	}

	public override void FinishTutorial()
	{
		PlayerPrefs.SetInt("flipTuto",1);
		base.FinishTutorial();
	}
}
