// The host's part that a Unity scene file plays: builds scene 0 in code, with the objects, tags,
// components and field links that the scripts expect. World units, y up; enemies come from +Z.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static class Scene0
{
    /// <summary>The turrets of the last build, near one first.</summary>
    public static Shoot[] Turrets;

    /// <summary>
    /// Places the object at (x, 0, z) offset from the parent's position, or from the origin if
    /// there is no parent. The parent is set first so the offset is stored relative to it.
    /// </summary>
    static GameObject Make(string name, float x, float z, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.transform.position = (parent ? parent.position : new Vector3()) + new Vector3(x, 0, z);
        return g;
    }

    static GameObject Sphere(GameObject g, float radius, bool isTrigger)
    {
        var collider = g.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
        return g;
    }

    /// <summary>
    /// The index is ignored, so every load builds this same scene. The explosion, ragdoll, bullet
    /// and enemy are made first and marked as prefabs, so only their clones take part in frames.
    /// </summary>
    public static void Build(int index)
    {
        var explosion = Host.Prefab(new GameObject("Explosion"));
        var ragdoll = Host.Prefab(new GameObject("Ragdoll"));
        ragdoll.AddComponent<Ragdoll>();
        // The bullet is both a trigger and a body, so it meets any collider in the host's trigger
        // check.
        var bullet = Host.Prefab(Sphere(new GameObject("Bullet"), 0.3f, true));
        var b = bullet.AddComponent<Bullet>();
        b.bulletspeed = 20;
        b.rb = bullet.AddComponent<Rigidbody>();
        // The enemy is a solid sphere with a Rigidbody, so it sets off each trigger zone it
        // enters.
        var enemy = Host.Prefab(Sphere(new GameObject("Enemy") { tag = "Enemy" }, 0.5f, false));
        enemy.AddComponent<Rigidbody>();
        var e = enemy.AddComponent<Enemycon>();
        e.speed = 2;
        e.health = 100;
        e.ragdoll = ragdoll;
        e.anim = enemy.AddComponent<Animator>();

        // The player starts at (4, 0, 8) and, as a solid body, sets off the heal pad and the
        // turret sites.
        var player = Sphere(Make("Player", 4, 8), 0.5f, false);
        player.AddComponent<Rigidbody>();
        var walk = player.AddComponent<PlayerCont>();
        walk.speed = 5;
        walk.anim = player.AddComponent<Animator>();
        var charge = player.AddComponent<Charge>();
        charge.lineRenderer = player.AddComponent<LineRenderer>();
        charge.lineRenderer.enabled = false;
        charge.speed = 10;
        charge.beamsite = Make("Beamsite", 0, 0.5f, player.transform);
        charge.beamparticle = Make("Beam particle", 0, 0, player.transform);
        charge.beamparticle.SetActive(false);
        var colour = player.AddComponent<Healthcolor>();
        // Health colour runs from red at 0 to green at 1.
        colour.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) } };
        colour.mat = new Material();
        colour.lighta = player.AddComponent<Light>();

        var cameraObject = Make("Main Camera", 0, 0);
        var view = cameraObject.AddComponent<Camera>();
        view.target = player.transform;
        // The camera's target point is 10 up from the player and 10 toward -Z.
        view.offset = new Vector3(0, 10, -10);
        view.smoothSpeed = 2;

        // The pad shares the origin with the gem made below, but reaches 3 against the gem's 1.
        var heal = Sphere(Make("Heal pad", 0, 0, null, "Healthfill"), 3, true);
        var healparticle = Make("Heal particle", 0, 0, heal.transform);
        healparticle.SetActive(false);

        var gmObject = new GameObject("GameManager");
        var gm = gmObject.AddComponent<GameManager>();
        var canvas = Make("Canvas", 0, 0);
        T Ui<T>(string name) where T : Component, new() => Make(name, 0, 0, canvas.transform).AddComponent<T>();
        // true starts the game behind the menu; GameTests sets it false to play without the menu.
        gm.startbool = true;
        gm.Player = player;
        gm.cameras = cameraObject;
        gm.healparticle = healparticle;
        gm.anim = Ui<Animator>("Menu");
        gm.hp = Ui<Animator>("Health bar");
        gm.killtext = Ui<TextMeshProUGUI>("Kills");
        gm.timetext = Ui<TextMeshProUGUI>("Time");
        gm.defmin = Ui<TextMeshProUGUI>("Defeat minutes");
        gm.defsec = Ui<TextMeshProUGUI>("Defeat seconds");
        gm.highmin = Ui<TextMeshProUGUI>("Best minutes");
        gm.highsec = Ui<TextMeshProUGUI>("Best seconds");
        gm.audioslider = Ui<Slider>("Volume");

        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.am = new AudioMixer("Master");
        // i < 3 makes Main, Beam and Warning loop, while the other six play once for the
        // one-second default clip length.
        audio.sounds = "Main Beam Warning Death Hit Shoot Explotion Defeat Button".Split(' ')
            .Select((name, i) => new Sound { name = name, Clip = new AudioClip { name = name }, volume = 1, pitch = 1, loop = i < 3 })
            .ToArray();

        Sphere(Make("Gem", 0, 0), 1, true).AddComponent<Gem>().gm = gm;
        // Index 0 is the near turret at (0, 0, 15) and index 1 the far one at (12, 0, 28). Turret
        // is a local function, so it can be used above its declaration.
        Turrets = new[] { Turret(0, 15), Turret(12, 28) };
        Shoot Turret(float x, float z)
        {
            // Radius 10 gives each turret a wide trigger zone.
            var turret = Sphere(Make("Turret", x, z), 10, true);
            var shoot = turret.AddComponent<Shoot>();
            shoot.health = 100;
            shoot.player = player;
            shoot.bulletprefab = bullet;
            shoot.explotionparticle = explosion;
            shoot.anim = turret.AddComponent<Animator>();
            shoot.shootpoint = Make("Shootpoint", 0, 1, turret.transform).transform;
            shoot.modelhead = Make("Head", 0, 0, turret.transform);
            shoot.lightpoint = Make("Lightpoint", 0, 0, turret.transform);
            shoot.canvas = Make("Turret canvas", 0, 0, turret.transform);
            shoot.healthUI = Make("Turret health", 0, 0, shoot.canvas.transform).AddComponent<Image>();
            // The site sits 2 units toward -Z of its turret, at (0, 0, 13) for the near one. The
            // player is on it when within 0.5 + 1.5 = 2 units.
            Sphere(Make("Site", 0, -2, turret.transform, "Turretsite"), 1.5f, true);
            return shoot;
        }
        // Reroute lies in the far spawn's lane at x 12, between that spawn and the gem.
        Sphere(Make("Reroute", 12, 20, null, "Reroute"), 1.5f, true);

        var spawner = new GameObject("Spawner").AddComponent<Spawner>();
        spawner.spawns = new[] { Make("Spawn", 0, 40), Make("Spawn", 12, 40) }.Select(s => s.transform).ToArray();
        // A yaw of 180 turns each spawn's forward to (0, 0, -1), toward the gem.
        foreach (var spawn in spawner.spawns) spawn.eulerAngles = new Vector3(0, 180, 0);
        spawner.enemys = new[] { enemy };
    }
}
