using UnityEngine;
using Xunit;

public class ClassicTests
{
    [Fact]
    public void APerfectDropSnapsScoresAndTheNextBlockSlidesOnTheOtherAxis()
    {
        Player player = Play.Start("classic", "play");
        Vector3 start = Play.Center(Play.Blocks.activeBlock);
        string seen = Play.DropAt(player, 0.1f);
        Assert.Contains("score 1", seen);
        Assert.Contains("sounds: block_perfect_01", seen);
        Assert.Equal(0f, Play.Center(Play.Blocks.previousBlock).x, 3);
        Assert.NotEqual(start.z, Play.Center(Play.Blocks.activeBlock).z);
    }
}
