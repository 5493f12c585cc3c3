/*
 * Countdown mode built on GameManager. Time drains while playing, perfects add time and misses
 * subtract it. At zero, the timeout popup appears, game over starts and TimedBlockManager is told.
 * Awake finds the timer UI by child order under TimeLabel. Child 0 holds the animator and sprite,
 * and child 1 holds the progress bar, whose child 0 is its sprite.
 */
using UnityEngine;

using JalreTo;

public class TimedGameManager : GameManager 
{
	public float startTime = 10.0f;
	public float timeAddOnPerfect = 3.0f;
	public float timeLossOnNotPerfect = 1.0f;
	private float time;
	private UILabel labelTime;
	private Animator anim;
	private UISprite labelAdd;
	private UIProgressBar bar;
	private UISprite barSprite;
	public Color green,red;
	
	public override void Awake()
	{
		base.Awake();
		GameManager.instance = this;
		blockManager = new TimedBlockManager();
		labelTime = GameObject.Find("TimeLabel").GetComponent<UILabel>();
		anim = labelTime.transform.GetChild(0).GetComponent<Animator>();
		labelAdd = anim.transform.GetComponent<UISprite>();
		bar = labelTime.transform.GetChild(1).GetComponent<UIProgressBar>();
		barSprite = bar.transform.GetChild(0).GetComponent<UISprite>();
	}

	public override void play()
	{
		if(PlayerPrefs.GetInt("rushTuto",0)== 0)
		{
			StartTutorial();
		}
		else
		{
			base.play();
			time = startTime;
			// The timer UI appears only once the tutorial has been passed.
			labelTime.enabled = true;
			bar.gameObject.SetActive(true);
		}
	}

	private void StartTutorial()
	{
		PopupManager.instance.showPopup<Popup_Tutorial>();
		Popup_Tutorial.instance.SetType(Popup_Tutorial.TutoType.rush);
	}

	public override void FinishTutorial()
	{
		PlayerPrefs.SetInt("rushTuto",1);
		play();
	}

	void Update()
	{
		if(GameManager.instance.playing)
		{
			time-= Time.deltaTime;
			if(time<=0.0f)
			{
				// GameOver clears playing, so Update stops after this frame. The label below still
				// shows 0.0 because Lose sets time to 0.
				Lose();
			}
			labelTime.text = "time left: "+time.ToString("0.0");
			bar.value = time/startTime;
			// Color.Lerp clamps t, so the bar stays yellow from 0.5 to 0.6 and reaches red near
			// 0.065. At full time t is 0.52, about halfway to green.
			if(bar.value>0.5f)
			{
				barSprite.color = Color.Lerp(Color.yellow,Color.green,(bar.value-0.6f)*1.3f);
			}
			else
			{
				barSprite.color = Color.Lerp(Color.red,Color.yellow,bar.value*2.3f-0.15f);
			}
		}
	}

	private void Lose()
	{
		PopupManager.instance.showPopup<TowerBuilder_Popup_Timedout>();
		GameOver();
		((TimedBlockManager)blockManager).OnTimedOut();
		time = 0;
	}

	public void OnPerfect()
	{
		time+=timeAddOnPerfect;
		anim.SetTrigger("Add");
		labelAdd.spriteName = "RushTimerReward";
		labelAdd.color = green;
	}

	public void OnNotPerfect()
	{
		time-=timeLossOnNotPerfect;
		anim.SetTrigger("Add");
		labelAdd.spriteName = "RushTimerPenalty";
		labelAdd.color = red;

	}

	public override void reset(Character character)
	{
		base.reset(character);
		time = startTime;
		labelTime.enabled = false;
		bar.gameObject.SetActive(false);
	}

	public override void revive()
	{
		base.revive();
		// A revive restores the full startTime.
		time = startTime;
	}

	public override void OnChanged()
	{
		base.OnChanged();
		labelTime.enabled = false;
		bar.gameObject.SetActive(false);
	}
}
