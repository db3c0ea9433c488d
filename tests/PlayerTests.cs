/*
 * Plays main and victory as the player: arrow movement, death on touching the fish and reload on a
 * key, pausing with Esc and its buttons, the boss's charge, the goal's delayed victory load, the
 * end screen, the body shake and the upright marker. Each fact starts fresh through Play.From,
 * which also resets timeScale and the quit flag.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// Found anew on each read, so it follows the Player of a reloaded scene.
    /// </summary>
    static Vector3 PlayerAt => Play.Find("Player").transform.position;

    [Fact]
    public void ArrowKeysPushThePlayerTheirWay()
    {
        Play.From("main");
        Play.Run("left 50");
        // y stays exactly 0 under left alone: horizontal input adds no vertical drift.
        Assert.True(PlayerAt.x < -0.5f && PlayerAt.y == 0);
        Play.Run("up 50");
        Assert.True(PlayerAt.y > 0.5f);
    }

    [Fact]
    public void TouchingTheFishEndsTheGameUntilAKeyReloadsMain()
    {
        Play.From("main");
        // Holding right for 400 steps runs the player into the fish, which spawns at x 18.
        var printed = Play.Run("right 400");
        var data = Play.Data;
        Assert.True(data.GameOver);
        Assert.Contains("sound Player: player death", printed);
        Play.Run("150");
        Assert.True(Play.Find("GameOver"));
        Assert.Equal(0, Play.Find("Player").GetComponent<SpriteRenderer>().color.a);
        var fish = data.enemies[0].transform.position;
        // After game over the fish must move less than 0.1 in 100 steps.
        Play.Run("100");
        Assert.True((data.enemies[0].transform.position - fish).magnitude < 0.1f);
        // Space reloads main, so Play.Data now reads the new Master, with GameOver false and the
        // player back at the origin.
        Play.Run("space");
        Assert.False(Play.Data.GameOver);
        Assert.Equal(Vector3.one * 0, PlayerAt);
    }

    [Fact]
    public void EscPausesAndThePauseButtonsWork()
    {
        Play.From("main");
        // Pausing sets timeScale to 0, so right 50 leaves the player at the origin until a second
        // Esc.
        Play.Run("esc");
        Assert.True(Play.Find("Pause"));
        Assert.Equal(0, Time.timeScale);
        Play.Run("right 50");
        Assert.Equal(Vector3.one * 0, PlayerAt);
        Play.Run("esc");
        Assert.False(Play.Find("Pause"));
        Play.Run("right 50");
        Assert.True(PlayerAt.x > 0.5f);

        // Each pause button must also restore timeScale to 1, since it survives scene loads.
        Play.Run("esc", "click Resume");
        Assert.False(Play.Data.pause || Play.Find("Pause"));
        Assert.Equal(1, Time.timeScale);

        Play.Run("esc", "click Restart");
        Assert.Equal(Vector3.one * 0, PlayerAt);
        Assert.Equal(1, Time.timeScale);

        Play.Run("esc", "click Quit");
        Assert.Equal("intro", Host.scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EscDoesNothingAfterGameOver()
    {
        Play.From("main");
        // Once the game is over, Esc must not pause, so timeScale stays 1.
        Play.Run("right 400", "esc");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheBossChargesAPlayerWithinTen()
    {
        Play.From("main");
        var boss = Play.Find("Boss").transform;
        while ((boss.position - PlayerAt).magnitude >= 10) Play.Run("up");
        Assert.Equal(30, boss.position.y);
        Play.Run("100");
        Assert.True(boss.position.y < 29);
        Play.Run("300");
        Assert.True(Play.Data.GameOver);
    }

    [Fact]
    public void VictoryLoadsFourSecondsAfterThePlayerEntersTheGoal()
    {
        Play.From("main");
        var goal = Play.Find("Goal").GetComponent<Victory>();
        while (!goal.triggered) Play.Run("down");
        // The victory load must come after 190 more steps and no later than 210.
        Play.Run("190");
        Assert.Equal("main", Host.scene);
        Play.Run("20");
        Assert.Equal("victory", Host.scene);
    }

    [Fact]
    public void TheEndScreenShowsCreditsRestartsAndQuits()
    {
        Play.From("victory");
        var credit = Play.Find("End").GetComponent<Credit>();
        Play.Run("click Credits");
        Assert.True(credit.CreditScreen.activeSelf && !credit.EndScreen.activeSelf);
        // A key press on the credits screen returns to the end screen.
        Play.Run("left");
        Assert.True(credit.EndScreen.activeSelf && !credit.CreditScreen.activeSelf);
        Play.Run("click Restart");
        Assert.Equal("main", Host.scene);

        Play.From("victory");
        Time.timeScale = 0;
        Play.Run("click Quit");
        Assert.Equal("intro", Host.scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ShakeKicksAMovingBodyBothWaysAndSpringsItUpright()
    {
        Play.From("main");
        var boss = Play.Find("Boss");
        // With Boss disabled, only the shake acts on the body; at velocity (5, 0), angular
        // velocity must swing below −1 and above 1 within 50 steps.
        boss.GetComponent<Boss>().enabled = false;
        var rb = boss.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(5, 0);
        float min = 0, max = 0;
        for (int i = 0; i < 50; i++)
        {
            Play.Run("1");
            min = System.Math.Min(min, rb.angularVelocity);
            max = System.Math.Max(max, rb.angularVelocity);
        }
        Assert.True(min < -1 && max > 1);
        rb.velocity = new Vector2(0, 0);
        // Stopped and tilted 30°, the body must spring back within 1° of upright in 250 steps, on
        // either side of the wrap at 360.
        boss.transform.eulerAngles = new Vector3(0, 0, 30);
        Play.Run("250");
        var z = boss.transform.eulerAngles.z;
        Assert.True(z < 1 || z > 359);
    }

    [Fact]
    public void TheMarkerStaysVertical()
    {
        Play.From("main");
        Play.Run("1");
        var marker = Play.Data.friends[0].transform.GetChild(0);
        Assert.True(marker.gameObject.activeSelf);
        // The marker, child 0 of the first companion, is tilted 45° and must read z 0 after one
        // step.
        marker.eulerAngles = new Vector3(0, 0, 45);
        Play.Run("1");
        Assert.Equal(0, marker.eulerAngles.z);
    }
}
