/*
 * Covers the intro's title menu and the main scene's spawner: the Credits, Back, Start and Quit
 * buttons, the space shortcut, the timed load of main, and the names, places, parent and indices
 * of the spawned companions and enemies.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TitleMenuShowsCreditsStartsAndQuits()
    {
        Play.From("intro");
        Play.Run("click Credits");
        Assert.True(Play.Find("Credits") && !Play.Find("Title"));
        Play.Run("click Back");
        Assert.True(Play.Find("Title"));
        // timeScale is kept across scene loads, so setting it to zero first shows that Start
        // resets it to 1.
        Time.timeScale = 0;
        Play.Run("click Start");
        Assert.Equal("main", Host.scene);
        Assert.Equal(1, Time.timeScale);

        Play.From("intro");
        Play.Run("click Quit");
        // Application.Quit only sets Host.quit, so the test reads that flag.
        Assert.True(Host.quit);
    }

    [Fact]
    public void SpaceInTheIntroLoadsMain()
    {
        Play.From("intro");
        var printed = Play.Run("space");
        Assert.Equal("main", Host.scene);
        // LoadScene prints an error line for a name not in the build, so no "error" shows the
        // intro asks for a registered scene.
        Assert.DoesNotContain("error", printed);
    }

    [Fact]
    public void MainLoadsOnceTheIntroAnimationHasPlayed()
    {
        Play.From("intro");
        // The load must come after 990 steps and no later than 1010.
        Play.Run("990");
        Assert.Equal("intro", Host.scene);
        Play.Run("20");
        Assert.Equal("main", Host.scene);
    }

    [Fact]
    public void MasterSpawnsTheCompanionsAndEnemiesInPlace()
    {
        Play.From("main");
        var data = Play.Data;
        string[] friends = { "Friend(Clone)", "Crab(Clone)", "Eel(Clone)", "Turtle(Clone)" };
        Vector2[] places = { new Vector2(2, 0), new Vector2(0, 2), new Vector2(-2, 0), new Vector2(0, -6) };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(friends[i], data.friends[i].name);
            Assert.Equal(places[i], (Vector2)data.friends[i].transform.position);
            Assert.Same(data.transform, data.friends[i].transform.parent);
            Assert.Equal(i, data.friends[i].GetComponent<AIFriend>().Findex);
        }
        Assert.IsType<Ennemy_Movement>(data.enemies[0].GetComponent<Ennemy_Movement>());
        // GetComponent<Ennemy_Movement> returns a Pics here, so Pics derives from Ennemy_Movement.
        Assert.IsType<Pics>(data.enemies[1].GetComponent<Ennemy_Movement>());
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(new Vector2(i == 0 ? 18 : -18, 0), (Vector2)data.enemies[i].transform.position);
            Assert.Same(data.transform, data.enemies[i].transform.parent);
            Assert.Equal(i, data.enemies[i].GetComponent<Ennemy_Movement>().Eindex);
        }
    }
}
