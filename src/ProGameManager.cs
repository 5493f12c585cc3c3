/*
 * Swaps in ProBlockManager and shows the pro tutorial until proTuto is set. FinishTutorial sets
 * the flag first, so the following play starts the game.
 */
using UnityEngine;

using JalreTo;
public class ProGameManager : GameManager 
{
	public override void Awake()
	{
		base.Awake();
		GameManager.instance = this;
		blockManager = new ProBlockManager();
	}

	public override void play()
	{
		if(PlayerPrefs.GetInt("proTuto",0)== 0)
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
		Popup_Tutorial.instance.SetType(Popup_Tutorial.TutoType.pro);
	}

	public override void FinishTutorial()
	{
		PlayerPrefs.SetInt("proTuto",1);
		base.FinishTutorial();
	}
}
