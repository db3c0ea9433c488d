/*
 * Drives the main scene through Play to check companions: recruiting in range, affinity decay and
 * gain under the player's beam, following and spacing, and fighting enemies and the boss. Each
 * theory runs once per companion index 0 to 3. Play.Alone moves the other three companions far off
 * and sets moveProba to zero, so only companion k acts and moves predictably. Assertions read the
 * shared Gamedata on Master, the companion's children (marker at child 0, Beam, Body, Head, Ready)
 * and the sound lines that Play.Run captures from the console.
 */
using UnityEngine;
using Xunit;

public class CompanionTests
{
    /// <summary>
    /// Play.Data calls GameObject.Find on every read, so after a scene reload this returns the new
    /// Master's Gamedata, never a stale one.
    /// </summary>
    static Gamedata Data => Play.Data;

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void CtrlRecruitsACompanionInRange(int k)
    {
        // Six units below the player's start is outside recruitRange, so the first ctrl must leave
        // state 0 and the marker hidden.
        var friend = Play.Alone(k, new Vector2(0, -6));
        var marker = friend.transform.GetChild(0).gameObject;
        Play.Run("ctrl");
        Assert.Equal(0, Data.friendsStates[k]);
        Assert.False(marker.activeSelf);
        // Steps down one command at a time, re-reading the player's position each pass, until the
        // distance drops below recruitRange.
        while ((friend.transform.position - Play.Find("Player").transform.position).magnitude >= Data.recruitRange)
            Play.Run("down");
        // One step inside range, before any ctrl, is enough for the marker to show.
        Play.Run("1");
        Assert.True(marker.activeSelf);
        // The recruit sound is printed during this ctrl, so it is captured here and not in an
        // earlier Run.
        var printed = Play.Run("ctrl");
        Assert.Equal(1, Data.friendsStates[k]);
        Assert.Equal(100, Data.friendAffinity[k]);
        Assert.False(marker.activeSelf);
        Assert.Contains($"sound {friend.name}: recruit", printed);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void AffinityDecaysRisesUnderTheBeamAndKillsAtZero(int k)
    {
        // At (2, 0) the companion is already in range, so the first ctrl recruits it at once with
        // affinity 100.
        var friend = Play.Alone(k, new Vector2(2, 0));
        var marker = friend.transform.GetChild(0).gameObject;
        var beam = Program.Child(friend, "Beam");
        // After 1000 further steps, affinity has fallen from 100 to about 50.
        Play.Run("ctrl", "1000");
        Assert.InRange(Data.friendAffinity[k], 49.9f, 50.1f);
        Assert.InRange(Play.Find("Player").transform.GetChild(0).localScale.x, 12.4f, 12.6f);
        // After 401 more steps affinity is below 30, and the marker comes back as a hint to
        // recharge.
        Play.Run("401");
        Assert.True(Data.friendAffinity[k] < 30 && marker.activeSelf);

        // At (1, 0), close to the player, holding ctrl for 300 steps lifts affinity above 50 with
        // the beam on and the marker hidden.
        friend.transform.position = new Vector2(1, 0);
        Play.Run("ctrl 300");
        Assert.True(Data.friendAffinity[k] > 50 && !marker.activeSelf && beam.activeSelf);
        // Starting just under 100 shows that the rise stops at exactly 100 and the beam switches
        // off once full.
        Data.friendAffinity[k] = 99.9f;
        friend.transform.position = new Vector2(1, 0);
        Play.Run("ctrl 2");
        Assert.Equal(100, Data.friendAffinity[k]);
        Assert.False(beam.activeSelf);

        // At 0.3, affinity reaches zero within 10 steps, which kills the companion and prints its
        // death sound.
        Data.friendAffinity[k] = 0.3f;
        var printed = Play.Run("10");
        var ai = friend.GetComponent<AIFriend>();
        Assert.True(ai.death);
        Assert.Contains($"sound {friend.name}: friend death", printed);
        // The fade and collider switch-off finish after the death flag is set, so they are checked
        // 110 steps later.
        Play.Run("110");
        Assert.Equal(0, Program.Child(friend, "Body").GetComponent<SpriteRenderer>().color.a);
        Assert.False(friend.GetComponent<Collider2D>().enabled);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void RecruitedCompanionsFollowThePlayerAndKeepApart(int k)
    {
        var friend = Play.Alone(k, new Vector2(2, 0));
        var other = Data.friends[(k + 1) % 4];
        // A second companion placed 0.2 above this one must push it below y -0.05 within 25 steps.
        other.transform.position = new Vector2(2, 0.2f);
        Play.Run("ctrl", "25");
        Assert.True(friend.transform.position.y < -0.05f);
        // Moved 18 units away, the recruited companion must come back toward the player within 50
        // steps.
        friend.transform.position = new Vector2(20, 0);
        Play.Run("50");
        Assert.True(friend.transform.position.x < 19);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void CompanionsFightEnemiesAndTheBoss(int k)
    {
        // An attacking urchin kills a companion that isn't dashing.
        var friend = Play.Alone(k, new Vector2(4, 0));
        // enemies[1] is the urchin; MenuTests shows it is a Pics.
        var urchin = Data.enemies[1];
        urchin.transform.position = new Vector2(-9, 0);
        Play.Run("1");
        urchin.transform.position = new Vector2(-40, 0);
        Play.Run("255");
        urchin.transform.position = new Vector2(8, 0);
        // Within these 60 steps the urchin's attack kills the companion that is not dashing, and
        // the player prints a friend-loss sound too.
        var printed = Play.Run("60");
        Assert.True(friend.GetComponent<AIFriend>().death);
        Assert.Contains($"sound {friend.name}: friend death", printed);
        Assert.Contains("sound Player: friend loss", printed);

        // Ready, it turns to a live urchin; space dashes it, tinted, into the urchin, which dies.
        friend = Play.Alone(k, new Vector2(2, 0));
        // With the urchin at (2, 6), after 30 steps the Ready particles emit and the companion
        // faces the urchin within 20 degrees.
        var ai = friend.GetComponent<AIFriend>();
        urchin = Data.enemies[1];
        Play.Run("ctrl");
        urchin.transform.position = new Vector2(2, 6);
        Play.Run("30");
        Assert.True(Program.Child(friend, "Ready").GetComponent<ParticleSystem>().emission.enabled);
        Assert.True(Vector2.Angle(friend.transform.right, urchin.transform.position - friend.transform.position) < 20);
        // Space starts the dash, and the body is tinted (1, 0.5, 0.5) while attacking.
        printed = Play.Run("space");
        Assert.True(ai.attacking);
        Assert.Equal(new Color(1, 0.5f, 0.5f), Program.Child(friend, "Body").GetComponent<SpriteRenderer>().color);
        printed += Play.Run("40");
        Assert.True(urchin.GetComponent<Ennemy_Movement>().death);
        Assert.Contains($"sound {friend.name}: hit", printed);
        Assert.Contains($"sound {urchin.name}: enemy death", printed);
        // The dash has ended within 60 steps of space.
        Play.Run("20");
        Assert.False(ai.attacking);
        Play.Run("100");
        Assert.Equal(0, urchin.GetComponent<SpriteRenderer>().color.a);
        // A dead, faded urchin must stay in place, moving less than 0.3 over 50 steps.
        var at = urchin.transform.position;
        Play.Run("50");
        Assert.True((urchin.transform.position - at).magnitude < 0.3f);

        // The dead urchin, nearer, doesn't hide a live fish: it turns to it and kills it; then none is left.
        var fish = Data.enemies[0];
        // The fish is farther than the dead urchin, so turning toward the fish shows that dead
        // enemies are skipped when a target is picked.
        fish.transform.position = new Vector2(4, 10);
        Play.Run("30");
        Assert.True(Vector2.Angle(friend.transform.right, fish.transform.position - friend.transform.position) < 20);
        // Three units straight ahead along transform.right puts the fish in the dash's path.
        fish.transform.position = friend.transform.position + 3 * friend.transform.right;
        Play.Run("space", "40");
        Assert.True(fish.GetComponent<Ennemy_Movement>().death);

        // Touching the boss without dashing does nothing; a dash into it greys it and stops it.
        friend = Play.Alone(k, new Vector2(2, 0));
        var boss = Play.Find("Boss");
        Play.Run("ctrl");
        // A touch at (3, 1.5) without a dash leaves Boss enabled and the companion alive.
        boss.transform.position = new Vector2(3, 1.5f);
        Play.Run("1");
        Assert.True(boss.GetComponent<Boss>().enabled && !friend.GetComponent<AIFriend>().death);
        boss.transform.position = new Vector2(6, 0);
        // A dash toward the boss at (6, 0) disables Boss and turns the sprite on its first child
        // grey.
        Play.Run("space", "30");
        Assert.False(boss.GetComponent<Boss>().enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), boss.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void TheHeadShowsAffinity()
    {
        var friend = Play.Alone(0, new Vector2(2, 0));
        Play.Run("ctrl", "500");
        float affinity = Data.friendAffinity[0];
        var head = Program.Child(friend, "Head");
        // Head alpha is 1 − affinity/100 and the hearts' rate is affinity²/1000; for example,
        // affinity 70 gives alpha 0.3 and rate 4.9.
        Assert.Equal(1 - affinity / 100, head.GetComponent<SpriteRenderer>().color.a, 4);
        var hearts = head.transform.GetChild(0).GetComponent<ParticleSystem>().emission;
        Assert.True(hearts.enabled);
        Assert.Equal(affinity * affinity / 1000, hearts.rateOverTime, 3);
    }
}
