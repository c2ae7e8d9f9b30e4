/*
 * Tests that play scene 0 as the example builds it, sending the same text commands that
 * Program.Run reads and stepping Host.Frame, then checking scene objects, static GameManager
 * fields, animator flags and which sounds are playing. The constructor calls Host.Clear, resets
 * Spawner.spawning and loads the scene again, so each test starts with fresh objects, no
 * coroutines and the same random seed. State that Host.Clear does not reset, such as PlayerPrefs,
 * carries over from one test to the next. The timing bounds rely on the host's fixed 0.02 s step:
 * a second is always 50 frames. Until runs frames under a time limit and reports how long the wait
 * took.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays scene 0 as example/ builds it, by keys, clicks and frames.</summary>
public class GameTests
{
    /// <summary>
    /// Reassigned after every scene load or Restart, because the old GameManager is destroyed along
    /// with its scene.
    /// </summary>
    GameManager gm;
    GameObject Player => gm.Player;
    /// <summary>
    /// Once destroyed, this reads as null through Object's == operator.
    /// </summary>
    Shoot NearTurret => Scene0.Turrets[0];

    public GameTests()
    {
        Host.Clear();
        // A static field that Host.Clear does not touch, so it is reset here before the scene is
        // loaded.
        Spawner.spawning = false;
        Program.Start();
        gm = Object.FindObjectOfType<GameManager>();
    }

    static void Play(params string[] commands) => Array.ForEach(commands, Program.Run);

    /// <summary>
    /// First throws if no sound has that name.
    /// </summary>
    static bool Playing(string sound) => Object.FindObjectOfType<AudioManager>().sounds.First(s => s.name == sound).Source.isPlaying;

    /// <summary>Runs frames until done holds, at most that many seconds; gives the seconds it took.</summary>
    static float Until(Func<bool> done, float seconds)
    {
        float start = Time.time;
        // done is checked before each frame, so a condition that already holds returns 0. Any
        // result is a multiple of 0.02 s.
        while (!done()) { Assert.True(Time.time - start < seconds, "timed out"); Host.Frame(); }
        return Time.time - start;
    }

    /// <summary>
    /// A for 0.8 s at 5 units/s moves x from 4 to 0, then W for 1 s moves z from 8 to 13, onto the
    /// near turret's site at (0, 0, 13).
    /// </summary>
    void OntoNearSite() => Play("hold A 0.8", "hold W 1");

    [Fact]
    public void MenuButtonsShowInstructionsAndStartTheRun()
    {
        Assert.True(gm.anim.GetBool("Startable"));
        Assert.True(Vector3.Distance(gm.cameras.transform.position, new Vector3(5.3074f, 6.7053f, 30.239f)) < 2);
        Play("click Instructions");
        Assert.True(gm.anim.GetBool("Ins") && Playing("Button"));
        Play("wait 1", "click Back");
        Assert.True(!gm.anim.GetBool("Ins") && Playing("Button"));
        // Back and Instructions do not start the spawner; only Startgame does, as checked next.
        Assert.False(Spawner.spawning);
        Play("wait 1", "click Startgame");
        Assert.True(gm.anim.GetBool("Start") && Spawner.spawning && Playing("Button"));
    }

    [Fact]
    public void TimerCountsFromStartgameAndRollsOverIntoTheNextMinute()
    {
        // With the spawner off, no enemy reaches the gem during the minute-long wait, so the run
        // stays alive.
        Object.FindObjectOfType<Spawner>().enabled = false;
        // The timer shows whole seconds: 59.1 s reads 00:59, and one more second rolls it over to
        // 01:00.
        Play("click Startgame", "wait 59.1");
        Assert.Equal("Time: 00:59", gm.timetext.text);
        Play("wait 1");
        Assert.Equal("Time: 01:00", gm.timetext.text);
    }

    [Fact]
    public void WithoutTheMenuTimerAndSpawningStartAtLoad()
    {
        SceneManager.LoadScene(0);
        gm = Object.FindObjectOfType<GameManager>();
        gm.startbool = false;
        Play("wait 1.5");
        Assert.Equal("Time: 00:01", gm.timetext.text);
        Assert.True(Spawner.spawning && !gm.anim.GetBool("Startable"));
    }

    [Fact]
    public void WasdWalksAndTurnsThePlayer()
    {
        var walking = Player.GetComponent<PlayerCont>().anim;
        Play("hold W 1");
        // 50 frames at 5 units/s take the player from z 8 to 13.
        Assert.True(Vector3.Distance(Player.transform.position, new Vector3(4, 0, 13)) < 0.01f);
        Assert.True(walking.GetBool("Walking"));
        // Each diagonal faces halfway between its two keys. For example, W gives 0 and D gives 90,
        // so WD gives 45.
        foreach (var (keys, facing) in new[] { ("W", 0), ("S", 180), ("D", 90), ("A", 270), ("WD", 45), ("WA", 315), ("SD", 135), ("SA", 225) })
        {
            Play($"hold {keys} 0.1");
            Assert.Equal(facing, Player.transform.eulerAngles.y, 0.01);
        }
        Play("wait 0.1");
        Assert.False(walking.GetBool("Walking"));
    }

    [Fact]
    public void CameraEasesTowardThePlayerPlusItsOffset()
    {
        var target = Player.transform.position + new Vector3(0, 10, -10);
        float before = Vector3.Distance(gm.cameras.transform.position, target);
        Play("wait 0.1");
        float after = Vector3.Distance(gm.cameras.transform.position, target);
        // Between 70 and 90 percent of the gap is left after 0.1 s, so the camera eases toward the
        // target instead of jumping to it.
        Assert.True(after < before * 0.9f && after > before * 0.7f);
        Play("wait 3");
        Assert.True(Vector3.Distance(gm.cameras.transform.position, target) < 0.1f);
    }

    [Fact]
    public void BeamPowersTheTurretAndDrainsHealthOnlyWhileOnItsSite()
    {
        OntoNearSite();
        var beam = Player.GetComponent<Charge>();
        Assert.True(beam.lineRenderer.enabled && NearTurret.shooting && Playing("Beam") && GameManager.drain);
        // The line runs from the player's beamsite to the turret's lightpoint.
        Assert.True(Vector3.Distance(beam.lineRenderer.GetPosition(0), beam.beamsite.transform.position) < 0.01f);
        Assert.True(Vector3.Distance(beam.lineRenderer.GetPosition(1), NearTurret.lightpoint.transform.position) < 0.01f);
        float health = GameManager.health;
        Play("wait 1");
        // The drain is about 10 health per second while on the site.
        Assert.InRange(GameManager.health, health - 10.1f, health - 9.9f);
        // Holding S for 1 s returns the player to z 8, off the site.
        Play("hold S 1");
        health = GameManager.health;
        Play("wait 1");
        Assert.False(beam.lineRenderer.enabled || NearTurret.shooting || Playing("Beam") || GameManager.drain);
        Assert.Equal(health, GameManager.health);
    }

    [Fact]
    public void PoweredTurretFiresAlongZAndTwoHitsKillAnEnemy()
    {
        Play("click Startgame");
        OntoNearSite();
        Until(() => Object.FindObjectOfType<Bullet>() != null, 1);
        var bullet = Object.FindObjectOfType<Bullet>();
        var fired = bullet.transform.position;
        float firedAt = Time.time;
        // The second bullet comes 1.1 to 1.2 s after the first, and by then the first has moved
        // about 20 units/s × 1.15 s = 23 units along +Z.
        Assert.InRange(Until(() => Object.FindObjectsOfType<Bullet>().Length == 2, 2), 1.1f, 1.2f);
        Assert.True(Vector3.Distance(bullet.transform.position, fired + new Vector3(0, 0, 23)) < 0.5f);

        Until(() => Object.FindObjectOfType<Enemycon>() != null, 3);
        var enemy = Object.FindObjectOfType<Enemycon>();
        Until(() => enemy.health < 100, 5);
        // One hit takes 50 of the enemy's 100 health, so a second hit kills it.
        Assert.True(enemy != null && enemy.health == 50);
        Until(() => enemy == null, 2);
        Assert.True(GameManager.kills == 1 && Playing("Death") && Object.FindObjectsOfType<Ragdoll>().Length == 1);
        // The kill text only updates in the frame after the kill.
        Play("wait 0.02");
        Assert.Equal("Kills:01", gm.killtext.text);

        Until(() => bullet == null, 3);
        // A bullet lives about 6 s before it is removed.
        Assert.InRange(Time.time - firedAt, 5.99f, 6.05f);
        Play("wait 20");
        Assert.Empty(Object.FindObjectsOfType<Ragdoll>());
    }

    [Fact]
    public void SpawnerSendsEnemiesFromTheSpawnPointsEverSooner()
    {
        Play("click Startgame");
        var spawned = new System.Collections.Generic.List<float> { Time.time };
        var spawner = Object.FindObjectOfType<Spawner>();
        var spawns = spawner.spawns.Select(s => s.position).ToArray();
        for (int count = 0; spawned.Count < 4; count = Object.FindObjectsOfType<Enemycon>().Length)
        {
            Until(() => Object.FindObjectsOfType<Enemycon>().Length > count, 11);
            spawned.Add(Time.time);
            Assert.Contains(Object.FindObjectsOfType<Enemycon>().Last().transform.position, spawns);
        }
        // The first enemy arrives about 5 s after Startgame, and each later gap is shorter than
        // the one before.
        Assert.InRange(spawned[1] - spawned[0], 4.9f, 5.1f);
        Assert.True(spawned[3] - spawned[2] < spawned[2] - spawned[1]);

        // Long after, the cycle stays at a second: of the ragdolls sent in place of enemies, each
        // kept 20 s, about 20 stand.
        Array.ForEach(Object.FindObjectsOfType<Enemycon>(), enemy => Object.Destroy(enemy.gameObject));
        // Current enemies are destroyed and the prefab is swapped for the ragdoll, so nothing
        // walks to the gem and ends the run during the 600 s wait.
        spawner.enemys = new[] { spawner.enemys[0].GetComponent<Enemycon>().ragdoll };
        Play("wait 600");
        Assert.InRange(Object.FindObjectsOfType<Ragdoll>().Length, 19, 21);
    }

    [Fact]
    public void EnemyOnASiteWearsTheTurretDownThenWalksOn()
    {
        Play("click Startgame");
        Until(() => NearTurret.health < 100, 25);
        // The enemy nearest the turret is taken to be the one on its site.
        var enemy = Object.FindObjectsOfType<Enemycon>().MinBy(e => Vector3.Distance(e.transform.position, NearTurret.transform.position));
        var halted = enemy.transform.position;
        // One hit takes 20 of the turret's 100 health.
        Assert.True(NearTurret.health == 80 && Playing("Hit"));
        Play("wait 0.02");
        Assert.True(NearTurret.canvas.activeSelf);
        // The next hit lands about 1.6 s after the first.
        Assert.InRange(Until(() => NearTurret.health < 80, 2), 1.55f, 1.65f);
        Until(() => NearTurret == null, 6);
        Assert.True(Playing("Explotion"));
        Assert.Equal(halted, enemy.transform.position);
        Play("wait 0.5");
        // Once the turret is gone, the enemy moves at least 0.9 units toward -Z within 0.5 s.
        Assert.True(enemy.transform.position.z < halted.z - 0.9f);
    }

    [Fact]
    public void RerouteTurnsAnEnemyTowardTheHealPad()
    {
        Play("click Startgame");
        // The enemy is placed 3 units short of Reroute at (12, 0, 20), facing -Z. The reaches add
        // to 0.5 + 1.5 = 2, so it enters once z drops below 22.
        var enemy = Object.Instantiate(Object.FindObjectOfType<Spawner>().enemys[0], new Vector3(12, 0, 23), Quaternion.Euler(0, 180, 0));
        Play("wait 1");
        var pad = GameObject.Find("Heal pad").transform.position;
        // A point ahead along forward, at the pad's distance, lands on the pad only if the enemy
        // faces the pad.
        var ahead = enemy.transform.position + enemy.transform.forward * Vector3.Distance(enemy.transform.position, pad);
        Assert.True(Vector3.Distance(ahead, pad) < 0.01f);
    }

    [Fact]
    public void HealPadHealsUpTo85WhileTheParticleShows()
    {
        OntoNearSite();
        // After 3 s of drain, holding S for 2.4 s moves the player 12 units to z 1, inside the
        // pad's reach of 3 + 0.5 around the origin.
        Play("wait 3", "hold S 2.4");
        float health = GameManager.health;
        Play("wait 0.2");
        // Healing runs at about 3 per 0.2 s, or 15 per second.
        Assert.InRange(GameManager.health - health, 2.9f, 3.1f);
        Assert.True(gm.healparticle.activeSelf);
        Play("wait 3");
        Assert.InRange(GameManager.health, 85, 85.3f);
        Assert.False(gm.healparticle.activeSelf);
        // Walking off the pad and pressing P starts the drain, and the pad no longer fills health.
        Play("hold W 1", "press P", "wait 1");
        Assert.True(GameManager.health < 77 && !GameManager.fill);
    }

    [Fact]
    public void WarningRunsBelow20AndStopsAbove()
    {
        OntoNearSite();
        // With 100 health at 10 per second, 1 s of walking plus 7.9 s on the site brings health
        // below 20.
        Play("wait 7.9");
        Assert.True(GameManager.health < 20 && gm.hp.GetBool("Warning") && Playing("Warning"));
        // Walking to the pad and healing for 1 s lifts health back above 20.
        Play("hold S 2.4", "wait 1");
        Assert.True(GameManager.health > 20 && !gm.hp.GetBool("Warning") && !Playing("Warning"));
    }

    [Fact]
    public void PlayerColourFollowsTheGradientByHealth()
    {
        var colour = Player.GetComponent<Healthcolor>();
        // Pressing P and waiting 4 s drains about 40 health, so the colour sits partway along the
        // gradient.
        Play("press P", "wait 4");
        float health = GameManager.health / 100;
        // With h as health / 100, red is 1 - h and green is h, because the gradient goes from pure
        // red at 0 to pure green at 1.
        Assert.InRange(colour.mat.color.r, 1 - health - 0.01f, 1 - health + 0.01f);
        Assert.InRange(colour.mat.color.g, health - 0.01f, health + 0.01f);
        // The light takes the same colour as the material.
        Assert.Equal(colour.mat.color, colour.lighta.color);
    }

    [Fact]
    public void EnemyAtTheGemEndsTheRun()
    {
        Play("click Startgame");
        // With nothing defending, enemies reach the gem within 60 s.
        Until(() => gm.anim.GetBool("Defeat"), 60);
        Assert.True(Playing("Defeat") && !Playing("Main") && !Playing("Warning") && !Spawner.spawning);
        // The first two characters of each defeat text match the timer's minutes and seconds.
        Assert.Equal(gm.timetext.text, $"Time: {gm.defmin.text[..2]}:{gm.defsec.text[..2]}");
        var enemies = Object.FindObjectsOfType<Enemycon>();
        Assert.NotEmpty(enemies);
        Play("wait 4.1");
        // Every enemy present at defeat is gone 4.1 s later.
        Assert.All(enemies, enemy => Assert.True(enemy == null));
    }

    [Fact]
    public void PlayerOutOfHealthDiesAndTheRunEnds()
    {
        Play("click Startgame");
        OntoNearSite();
        // The site's drain together with the P drain empties health in under 11 s.
        Until(() => GameManager.health <= 0, 11);
        var where = Player.transform.position;
        Play("hold S 0.5");
        Assert.True(Player.GetComponent<PlayerCont>().anim.GetBool("Dead"));
        // A dead player does not move when keys are held.
        Assert.Equal(where, Player.transform.position);
        // Defeat shows about 1 s after death, and the player object is removed about 1 s after
        // that.
        Assert.InRange(Until(() => gm.anim.GetBool("Defeat"), 2), 0.95f, 1.05f);
        Assert.InRange(Until(() => Player == null, 2), 0.95f, 1.05f);
        Play("wait 0.02");
        // With the player gone, the turret stops shooting and the beam sound ends.
        Assert.True(!NearTurret.shooting && !Playing("Beam"));
    }

    [Fact]
    public void HighScoreKeepsTheLongestRun()
    {
        // PlayerPrefs outlive the test, so the stored best is cleared first.
        PlayerPrefs.SetInt("Highscoremin", 0);
        PlayerPrefs.SetInt("Highscoresec", 0);
        // Each pair is the extra wait before P and the expected best. A bare P run lasts 11 s,
        // waiting 3 s first gives 14 s, and a later 11 s run leaves the best at 14.
        foreach (var (wait, best) in new[] { (0, "11"), (3, "14"), (0, "14") })
        {
            Play("click Startgame", $"wait {wait}", "press P");
            Until(() => gm.anim.GetBool("Defeat"), 13);
            Assert.Equal($"{11 + wait:D2} Seconds", gm.defsec.text);
            Assert.Equal(("00 Minutes", best + " Seconds"), (gm.highmin.text, gm.highsec.text));
            Play("click Restart");
            gm = Object.FindObjectOfType<GameManager>();
        }
        // A stored minute of 1 makes the stored best 1:14, which is longer than the new 11 s run,
        // so the best stays 1:14.
        PlayerPrefs.SetInt("Highscoremin", 1);
        Play("click Startgame", "press P");
        Until(() => gm.anim.GetBool("Defeat"), 13);
        Assert.Equal(("01 Minutes", "14 Seconds"), (gm.highmin.text, gm.highsec.text));
    }

    [Fact]
    public void VolumeSurvivesRestartWhichResetsTheRun()
    {
        var audio = Object.FindObjectOfType<AudioManager>();
        Play("volume -20", "click Startgame", "press P", "wait 2");
        audio.am.GetFloat("Volume", out float volume);
        Assert.Equal(-20, volume);
        Play("click Restart");
        gm = Object.FindObjectOfType<GameManager>();
        Assert.Equal(-20, gm.audioslider.value);
        Assert.True(GameManager.health == 100 && GameManager.kills == 0 && !GameManager.drain);
        // The same AudioManager object, and only one, survives the reload.
        Assert.Equal(audio, Object.FindObjectsOfType<AudioManager>().Single());
        Assert.True(Playing("Main"));
        Play("volume -5", "click Startgame", "wait 1.5");
        audio.am.GetFloat("Volume", out volume);
        Assert.Equal(-5, volume);
        Assert.Equal("Time: 00:01", gm.timetext.text);
    }

    [Fact]
    public void AudioManagerPlaysAndStopsByNameAndOnlyWarnsOfUnknownNames()
    {
        var audio = Object.FindObjectOfType<AudioManager>();
        audio.Play("Hit");
        Assert.True(Playing("Hit"));
        audio.Stop("Hit");
        Assert.False(Playing("Hit"));
        var log = new StringWriter();
        var console = Console.Out;
        // The stub's Debug writes to Console, so redirecting Console.Out captures the warnings.
        Console.SetOut(log);
        audio.Play("Nothing");
        audio.Stop("Nothing");
        Console.SetOut(console);
        // Split returns one more piece than there are matches, so this counts the warnings: one
        // for Play and one for Stop.
        Assert.Equal(2, log.ToString().Split("Cant find sound!").Length - 1);
    }

    [Fact]
    public void DebugKeyPTurnsTheDrainOn()
    {
        Play("wait 1");
        Assert.Equal(100, GameManager.health);
        Play("press P", "wait 1");
        Assert.True(GameManager.drain);
        // Pressing P takes one frame, so 51 frames at 10 per second leave health at about 89.8.
        Assert.InRange(GameManager.health, 89.7f, 90);
    }
}
