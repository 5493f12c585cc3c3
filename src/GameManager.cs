/*
 * Base game manager that passes play, reset and revive on to the block manager and the scene
 * singletons. After a game over, a screenshot is taken at 2.5s and die raises eventFinish at 3s.
 * Subclasses call base.Awake, then replace instance and blockManager with their own.
 */
using UnityEngine;
using JalreTo;

public class GameManager : TorroDorArcadeGame
{
	public static GameManager instance;
	public IBlockManager blockManager;

	[System.NonSerialized]
	public StackCharacter currentChar;
	[System.NonSerialized]
	public bool playing;
	private int actualGameMode = 1;

	public override void Awake()
	{
		base.Awake ();
		instance = this;
		blockManager = new BlockManager();
	}
		
	public override void play()
	{
		playing = true;
		AudioManager.instance.OnPlay();
		ScoreManager.instance.OnPlay();
		blockManager.OnPlay();
	}
	
	public override void reset(JalreTo.Character character)
	{
		currentChar = (StackCharacter)character;
		CameraController.instance.OnReset();
		TowerManager.instance.OnReset();
		PropSpawner.instance.resetAll();
		AudioManager.instance.OnReset();
		Background.instance.OnReset();
		GemSpawner.instance.OnReset();
		WeatherRandomizer.instance.OnReset();
		blockManager.OnReset();
		AchievementManager.instance.OnReset();
		// Raised last so that listeners see every subsystem already reset.
		eventResetReady.Invoke();
	}
	
	public override void revive()
	{
		playing = true;
		blockManager.OnRevive();
		CameraController.instance.OnRevive();
	}

	public override void switchSound(bool state)
	{
	}

	public void AddScore()
	{
		eventAddScore.Invoke(1);
		ScoreManager.instance.OnAddScore();
	}

	public void GameOver()
	{
		playing = false;
		WeatherRandomizer.instance.changeWeather = true;
		// Invoke looks these methods up by their name strings, so renaming them breaks the delayed
		// calls.
		Invoke ("takeScreenShot", 2.5f);
		Invoke ("die", 3f);
	}

	public void die()
	{
		playing = false;
		eventFinish.Invoke ();
	}

	public void takeScreenShot()
	{
		Application.CaptureScreenshot("Screenshot.png");
	}

	public override void OnChanged ()
	{
		base.OnChanged ();
		
		// Discard removes the manager's listeners, and the null check lets this run more than
		// once.
		if(blockManager != null)
		{
			blockManager.Discard();
			blockManager = null;
		}
	}

	public virtual void FinishTutorial()
	{
		// Subclasses set their tutorial flag first, so this play call starts the game.
		play();
	}
}
