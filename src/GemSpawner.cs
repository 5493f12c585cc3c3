/*
 * Awards one coin on every tenth placed block (10, 20, ...) and moves the gem effect to the active
 * block. It shows the two-gem label when SaveGameSystem reports a duplicate. OnReset restarts the
 * count.
 */
using UnityEngine;

using JalreTo;
public class GemSpawner : MonoBehaviour 
{

	public Animator gemAnim;
	public Animator gemLabel;
	public Sprite oneGem;
	public Sprite twoGem;
	private int placedBlocks = 0;

	public static GemSpawner instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{

	}
	public void OnReset()
	{
		placedBlocks = 0;
	}
	public void OnBlockPlace()
	{
		placedBlocks++;
		if(placedBlocks%10==0)
		{
			GameManager.instance.eventAddCoins.Invoke(1);
			gemAnim.transform.parent.position = GameManager.instance.blockManager.activeBlock.transform.position; 
			gemLabel.SetTrigger("Plus");
			if(!SaveGameSystem.instance.hasDuplicate())
			{
				gemLabel.GetComponent<SpriteRenderer>().sprite = oneGem;
			}
			else
			{
				gemLabel.GetComponent<SpriteRenderer>().sprite = twoGem;
			}
			gemAnim.SetTrigger("gem");
		}
	}
}
