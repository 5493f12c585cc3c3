using System;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's player in the tests: starts a mode and taps the sliding block when it
/// stands where a test wants it.
/// </summary>
static class Play
{
    public static Player Start(string mode, params string[] commands)
    {
        Player player = new Player(mode);
        foreach (string command in commands)
        {
            player.Run(command);
        }
        return player;
    }

    public static IBlockManager Blocks
    {
        get { return GameManager.instance.blockManager; }
    }

    public static Vector3 Center(GameObject block)
    {
        return block.GetComponent<BoxCollider>().bounds.center;
    }

    /// <summary>
    /// Runs frames until the sliding block's centre is offset past the centre of the block below,
    /// along the axis it slides on, then taps and returns what the player sees.
    /// </summary>
    public static string DropAt(Player player, float offset)
    {
        Vector3 before = Center(Blocks.activeBlock);
        EngineHost.Step();
        Vector3 moved = Center(Blocks.activeBlock) - before;
        bool alongX = Mathf.Abs(moved.x) > Mathf.Abs(moved.z);
        float step = Mathf.Abs(alongX ? moved.x : moved.z);
        for (int frame = 0; frame < 1200; frame++)
        {
            Vector3 distance = Center(Blocks.activeBlock) - Center(Blocks.previousBlock);
            if (Mathf.Abs((alongX ? distance.x : distance.z) - offset) <= step / 2 + 0.0001f)
            {
                return player.Run("tap");
            }
            EngineHost.Step();
        }
        throw new InvalidOperationException("the block never stood at " + offset);
    }
}
