/*
 * Checks enemy movement in main: once the player comes within Edist_attack the enemy closes in,
 * holds off, then dashes with a printed sound and a sprite whose red is 0.5, and stops attacking
 * after a set span.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Enemy 0 spawns at x 18 and enemy 1 at x −18, so the player walks right toward the first and
    /// left toward the second.
    /// </summary>
    [Theory]
    [InlineData(0, "right", "left")]
    [InlineData(1, "left", "right")]
    public void AnEnemyChasesPausesThenDashes(int index, string toward, string away)
    {
        Play.From("main");
        var enemy = Play.Data.enemies[index];
        var movement = enemy.GetComponent<Ennemy_Movement>();
        float start = enemy.transform.position.x;
        while ((enemy.transform.position - Play.Find("Player").transform.position).magnitude >= movement.Edist_attack)
            Play.Run(toward);
        Play.Run(away + " 250");
        // Being nearer the origin than its start, by more than 0.1, shows the enemy chased the
        // player.
        Assert.True(System.Math.Abs(enemy.transform.position.x) < System.Math.Abs(start) - 0.1f);
        Assert.False(movement.attacking);
        var printed = Play.Run("30");
        Assert.True(movement.attacking);
        Assert.Contains($"sound {enemy.name}: enemy dash", printed);
        Assert.Contains(enemy.GetComponentsInChildren<SpriteRenderer>(), s => s.color.r == 0.5f);
        // Attacking is still on after 140 more steps and off within the next 10.
        Play.Run("140");
        Assert.True(movement.attacking);
        Play.Run("10");
        Assert.False(movement.attacking);
    }
}
