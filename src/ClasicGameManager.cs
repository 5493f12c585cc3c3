/*
 * Runs the base setup, then claims the shared instance with a plain BlockManager.
 */
using UnityEngine;
using JalreTo;

public class ClasicGameManager : GameManager 
{
	public override void Awake()
	{
		base.Awake();
		GameManager.instance = this;
		blockManager = new BlockManager();
	}
}
