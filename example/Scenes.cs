// The engine's part: what the three scenes and the prefabs hold, built in code.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Host.Register("intro", IntroScene);
        Host.Register("main", MainScene);
        Host.Register("victory", VictoryScene);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        if (parent) o.transform.parent = parent.transform;
        o.SetActive(active);
        return o;
    }

    static GameObject Sprite(string name, GameObject parent)
    {
        var o = Make(name, parent);
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    static GameObject Particles(string name, GameObject parent)
    {
        var o = Make(name, parent);
        o.AddComponent<ParticleSystem>();
        return o;
    }

    static void Button(string name, GameObject screen, Action click)
    {
        Make(name, screen).AddComponent<Button>().onClick.AddListener(click);
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Body(GameObject o, float mass, float drag, float inertia, float angularDrag)
    {
        var rb = o.AddComponent<Rigidbody2D>();
        rb.mass = mass;
        rb.drag = drag;
        rb.inertia = inertia;
        rb.angularDrag = angularDrag;
    }

    static void IntroScene()
    {
        var menu = Make("Menu");
        var title = Make("Title");
        var credits = Make("Credits", active: false);
        var persistant = menu.AddComponent<Persistant>();
        persistant.StartScreen = title;
        persistant.CreditScreen = credits;
        menu.AddComponent<IntroManager>();
        Button("Start", title, persistant.StartButton);
        Button("Credits", title, persistant.CreditButton);
        Button("Quit", title, persistant.QuitButton);
        Button("Back", credits, persistant.MainButton);
        var animator = Make("Intro").AddComponent<Animator>();
        animator.length = 20;
        animator.behaviours.Add(new swapMain());
    }

    static void MainScene()
    {
        var master = Make("Master");
        var data = master.AddComponent<Gamedata>();

        var player = Make("Player", master);
        player.tag = "Player";
        player.AddComponent<Player_Movement>();
        var sound = player.AddComponent<PlayerSound>();
        sound.deathSound = Clip("player death");
        sound.friendLoss = Clip("friend loss");
        player.AddComponent<AudioSource>();
        player.AddComponent<SpriteRenderer>();
        Body(player, 0.5f, 1, 0.2f, 5);
        player.AddComponent<CircleCollider2D>();
        Make("Ring", player);

        data.GOscreen = Make("GameOver", master, false);
        var pause = Make("Pause", master, false);
        var buttons = pause.AddComponent<Buttons_action>();
        Button("Resume", pause, buttons.Resume);
        Button("Restart", pause, buttons.Restart);
        Button("Quit", pause, buttons.Quit);
        data.pauseScreen = pause;

        var boss = Make("Boss");
        boss.tag = "Boss";
        boss.transform.position = new Vector3(0, 30, 0);
        var script = boss.AddComponent<Boss>();
        script.player = player;
        script.speed = 20;
        boss.AddComponent<shake>();
        Body(boss, 5, 1, 0.01f, 3);
        boss.AddComponent<CircleCollider2D>().radius = 2;
        Sprite("Sprite", boss);

        var goal = Make("Goal");
        goal.transform.position = new Vector3(0, -30, 0);
        goal.AddComponent<Victory>();
        var area = goal.AddComponent<CircleCollider2D>();
        area.isTrigger = true;
        area.radius = 2;

        var prefabs = Make("Prefabs", active: false);
        data.friendNumber = 4;
        data.friendsPos = new[] { new Vector2(2, 0), new Vector2(0, 2), new Vector2(-2, 0), new Vector2(0, -6) };
        data.friendsType = new[] { 0, 1, 2, 3 };
        data.friendsPrefab = new[]
        {
            Companion<AIFriend>("Friend", prefabs, 0), Companion<Crabe>("Crab", prefabs, 0),
            Companion<Anguille>("Eel", prefabs, 3), Companion<Tortue>("Turtle", prefabs, 0)
        };
        data.enemiesNumber = 2;
        data.enemiesPos = new[] { new Vector2(18, 0), new Vector2(-18, 0) };
        data.enemiesType = new[] { 0, 1 };
        data.enemiesPrefab = new[] { Enemy<Ennemy_Movement>("Fish", prefabs), Enemy<Pics>("Urchin", prefabs) };
    }

    /// <summary>Children: 0 Marker, 1 Body, 2 Head (Hearts), 3 Fins, then Legs for the crab, Beam and Ready.</summary>
    static GameObject Companion<T>(string name, GameObject prefabs, int segments) where T : AIFriend, new()
    {
        var root = Make(name, prefabs);
        root.AddComponent<T>();
        var audio = root.AddComponent<FriendAudio>();
        audio.deathSound = Clip("friend death");
        audio.dashSound = Clip("dash");
        audio.hitSound = Clip("hit");
        audio.recrutsound = Clip("recruit");
        root.AddComponent<AudioSource>();
        Body(root, 1, 1.5f, 0.5f, 14);
        root.AddComponent<CircleCollider2D>();
        Make("Marker", root, false).AddComponent<stayVertical>();
        Sprite("Body", root);
        var head = Sprite("Head", root);
        head.AddComponent<colorAffinity>().refBody = root;
        Particles("Hearts", head);
        Fins(Make("Fins", root), segments);
        if (typeof(T) == typeof(Crabe)) Fins(Make("Legs", root), 0);
        Particles("Beam", root);
        Particles("Ready", root);
        return root;
    }

    /// <summary>Sprites 0 and 1, then as many nested segments, each with its own two sprites.</summary>
    static void Fins(GameObject parent, int segments)
    {
        Sprite("Fin", parent);
        Sprite("Fin", parent);
        if (segments > 0) Fins(Make("Segment", parent), segments - 1);
    }

    static GameObject Enemy<T>(string name, GameObject prefabs) where T : Ennemy_Movement, new()
    {
        var root = Make(name, prefabs);
        root.tag = "Ennemy";
        root.AddComponent<T>();
        var audio = root.AddComponent<enemyAudio>();
        audio.deathSound = Clip("enemy death");
        audio.dashSound = Clip("enemy dash");
        root.AddComponent<AudioSource>();
        root.AddComponent<SpriteRenderer>();
        Body(root, 1, 1, 1, 15);
        root.AddComponent<CircleCollider2D>();
        if (typeof(T) == typeof(Pics))
        {
            Sprite("Spikes", root);
            Sprite("Body", root);
        }
        return root;
    }

    static void VictoryScene()
    {
        var end = Make("End");
        var credits = Make("Credits", active: false);
        var credit = end.AddComponent<Credit>();
        credit.EndScreen = end;
        credit.CreditScreen = credits;
        Button("Credits", end, credit.CreditButton);
        Button("Restart", end, end.AddComponent<restart>().Restart);
        Button("Quit", end, end.AddComponent<quit>().Quit);
        var back = credits.AddComponent<Credits_back>();
        back.EndScreen = end;
        back.CreditScreen = credits;
    }
}
