using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartShowsEpisodesChaptersAndTheirLocks()
    {
        Scene.Boot();
        var screen = Host.Screen();
        Assert.Contains("Episode One", screen);
        Assert.Contains("The Tomb\n", screen);
        Assert.Contains("The Curse (locked)", screen);
        Assert.Contains("Chapter 6 - Coming soon", screen);
        Assert.Contains("Chapter 8 - Coming soon", screen);
        Assert.DoesNotContain("Chapter 9", screen);
        Assert.Contains("Episode Three is on its way.", screen);
    }
}
