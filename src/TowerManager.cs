/*
 * Collects block objects in a list so OnReset can destroy them all together. Awake sets the static
 * instance and creates the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerManager : MonoBehaviour
{
	private int currentHeight;

    private List<GameObject> blocksToRemove;

    public static TowerManager instance;

    void Awake()
    {
        TowerManager.instance = this;

        blocksToRemove = new List<GameObject>();
    }

    public void AddToBlockList(GameObject block)
    {
        blocksToRemove.Add(block);
    }

    public void OnReset()
    {
        if(blocksToRemove != null)
        {
            // Counts down from Count to 1 and indexes i - 1, so an empty list does nothing.
            for (int i = blocksToRemove.Count; i > 0; i--)
            {
                Destroy(blocksToRemove[i - 1]);
            }
        }
    }
}
