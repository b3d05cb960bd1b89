// The scenes that Unity would load, built in code with their serialized fields set as the scenes set
// them. No scene files and no art: sprites, clips and images are blank.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    private static UiLoading loading;
    private static Image startButton, quitButton;

    public static void Register()
    {
        Engine.scenes["Loading"] = Loading;
        Engine.scenes["Story"] = Story;
        Engine.scenes["Game"] = Game;
        Engine.scenes["Win"] = Win;
    }

    /// <summary>What the Loading screen's buttons send: pointer down, pointer up, then the click.</summary>
    public static void Press(string button)
    {
        var image = button == "start" ? startButton : quitButton;
        loading.ChangeColor(image);
        loading.ResetColor(image);
        if (image == startButton)
        {
            loading.Onclick_StartGame();
        }
        else
        {
            loading.OnClick_Quit();
        }
    }

    private static void Loading()
    {
        loading = Make("UiLoading").AddComponent<UiLoading>();
        Set(loading, "colorClick", new Color(0.5f, 0.5f, 0.5f));
        Set(loading, "colorDefault", new Color(0.9f, 0.9f, 0.9f));
        startButton = Make("Start", loading.transform).AddComponent<Image>();
        quitButton = Make("Quit", loading.transform).AddComponent<Image>();
    }

    private static void Story()
    {
        Make("Main Camera").AddComponent<Camera>();
        var story = Make("Hero", null, -4, -1).AddComponent<PlayerMoveStory>();
        Set(story, "target", Make("Target", null, 0, -1).transform);
        Set(story, "NPC", Make("NPC", null, 3, -3).AddComponent<SpriteRenderer>().transform);
        Set(story, "txtNoti", Make("Notice").AddComponent<TextMeshProUGUI>());
    }

    private static void Game()
    {
        Make("Main Camera").AddComponent<Camera>();
        var sound = Make("SoundManager").AddComponent<SoundManagerCustom>();
        foreach (var field in typeof(SoundManagerCustom).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(sound, new AudioClip { name = field.Name });
        }
        Set(sound, "soundSource", sound.gameObject.AddComponent<AudioSource>());
        Set(sound, "musicSource", sound.gameObject.AddComponent<AudioSource>());

        var canvas = Make("Canvas").transform;
        var notice = Make("Notice", canvas);
        var mask = Make("Mask", canvas).AddComponent<MaskCtrl>();
        mask.top = Bar("Top", mask.transform, 400);
        mask.bot = Bar("Bot", mask.transform, -400);

        var player = Make("Player");
        player.tag = "PlayerTag";
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        var hero = player.AddComponent<Player>();
        Set(hero, "avatar", Make("Avatar", player.transform).transform);
        var gun = Make("Gun", player.transform).AddComponent<Gun>();
        Set(hero, "gun", gun);
        gun.shootPoint = Make("ShootPoint", gun.transform, 0, 0.6f).transform;
        gun.bulletRoot = Make("Bullets").transform;
        gun.bulletAmountText = Make("BulletText", canvas).AddComponent<TextMeshProUGUI>();
        gun.countdownText = Make("WarningText", canvas).AddComponent<TextMeshProUGUI>();
        gun.countdownText.gameObject.SetActive(false);
        gun.BulletPrefab = Make("Bullet");
        gun.BulletPrefab.SetActive(false);
        var bullet = gun.BulletPrefab.AddComponent<Bullet>();
        Set(bullet, "rb2D", gun.BulletPrefab.AddComponent<Rigidbody2D>());
        Set(bullet, "speed", 8f);
        gun.BulletPrefab.AddComponent<Collider2D>().radius = 0.25f;

        var room = Make("Room").AddComponent<Room>();
        var rotations = new List<Room.Rotate> { Room.Rotate.LEFT_45, Room.Rotate.RIGHT_96, Room.Rotate.RIGHT_45, Room.Rotate.LEFT_96 };
        Set(room, "rotateList", rotations);
        Set(room, "iconRotate", rotations.Select(r => Make("Icon " + r, canvas).AddComponent<Image>()).ToList());
        Set(room, "particleSystems", new List<ParticleSystem> { Make("Particles", room.transform).AddComponent<ParticleSystem>() });
        Set(room, "rotateDuring", 0.5f);
        Set(room, "rotateTimeOffset", 2f);
        // Flying up from the start, level 1 reaches its door, level 2 its spike, and level 3 bounces
        // off its obstacle back down to a door below.
        Set(room, "levels", new List<GameObject>
        {
            Level(room.transform, "Level 1", new Vector2(0, 4), new Vector2(3, 4), new Vector2(-3, 4)),
            Level(room.transform, "Level 2", new Vector2(3, 4), new Vector2(0, 4), new Vector2(-3, 4)),
            Level(room.transform, "Level 3", new Vector2(0, -6), new Vector2(3, 4), new Vector2(0, 4)),
        });

        var scene = Make("GameSceneController").AddComponent<GameSceneController>();
        Set(scene, "levelAmount", Make("LevelText", canvas).AddComponent<TextMeshProUGUI>());
        Set(scene, "textCountdown", Make("CountdownText", notice.transform).AddComponent<TextMeshProUGUI>());
        Set(scene, "player", hero);
        Set(scene, "room", room);
        Set(scene, "canvasNoti", notice);
    }

    private static void Win()
    {
        Make("Main Camera").AddComponent<Camera>();
        var win = Make("WinUI").AddComponent<WinUI>();
        Set(win, "playerTransform", Make("Hero", null, -5, -2).transform);
        Set(win, "fireSpriteRenderer", Make("Fire").AddComponent<SpriteRenderer>());
        Set(win, "doorTransform", Make("Door", null, 4, 0).transform);
        Set(win, "fire", new[] { new Sprite(), new Sprite() });
    }

    private static GameObject Level(Transform room, string name, Vector2 door, Vector2 spike, Vector2 obstacle)
    {
        var level = Make(name, room);
        var trigger = Make("Door", level.transform, door.x, door.y);
        trigger.AddComponent<Collider2D>().isTrigger = true;
        trigger.AddComponent<Door>();
        var trap = Make("SpikeTrap", level.transform, spike.x, spike.y);
        trap.tag = "Trap";
        trap.AddComponent<Collider2D>();
        trap.AddComponent<SpikeTrap>();
        var wall = Make("Obstacle", level.transform, obstacle.x, obstacle.y);
        wall.tag = "Obstacle";
        wall.layer = LayerMask.NameToLayer("Obstacle");
        wall.AddComponent<Collider2D>();
        return level;
    }

    private static RectTransform Bar(string name, Transform parent, float y)
    {
        var bar = new GameObject(name).AddComponent<RectTransform>();
        bar.parent = parent;
        bar.anchoredPosition = new Vector2(0, y);
        return bar;
    }

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    private static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
}
