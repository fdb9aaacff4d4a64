/*
 * Assembles the game's scene in code and returns it. Build creates the GameObjects, adds the
 * game's components, fills their serialized fields (private ones too) through Serialize, and runs
 * one 1/60 s frame before returning. After that, Wait advances game time in 1/60 s frames through
 * PlayerLoop, and Describe reads the HUD and the character back as one line. Child, Good and Worn
 * are small factories for placed objects, falling-good templates and hidden worn items. The tests
 * also use Serialize to set private fields by name.
 */
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The game's one scene, built in code as the Unity scene holds it, with its serialized fields set
/// as the Inspector would. Its fields are what a player looks at.
/// </summary>
public class Scene
{
    public StartScene startScene;
    public EndScene endScene;
    public CharacterController character;
    /// <summary>
    /// The last arm segment. It carries the Collector and the radius-1 collider that catch falling
    /// goods.
    /// </summary>
    public Transform hand;
    public Transform background;
    public Transform factory1;
    public Transform factory2;
    public AudioSource music;
    public ParticleSystem menuParticles;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI scoreText;
    /// <summary>
    /// Three HUD slot transforms, created inactive. Describe counts the active ones as lit
    /// collectables.
    /// </summary>
    public Transform[] slots;
    public GameObject wig;
    public GameObject glasses;
    public GameObject chain;
    /// <summary>
    /// Inactive templates in rarity order Common, Uncommon, Rare, Exotic. The tests use goods[0] as
    /// the common good.
    /// </summary>
    public GameObject[] goods;
    public GameObject[] collectables;
    public BubbleController bubble;
    public GameObject endText;
    public TMP_Text endGameText;

    /// <summary>
    /// Builds the scene and runs its first frame, as loading it in Unity does.
    /// </summary>
    public static Scene Build()
    {
        Scene scene = new Scene();
        // Names layer 6 so NameToLayer("Collector") finds it further down. The array is static, so
        // the name persists for every scene built in the same process.
        LayerMask.layerNames[6] = "Collector";

        GameObject camera = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag. Through ScreenToWorldPoint, the screen centre
        // (960, 540) maps to the camera's x and y of (0, 0).
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();

        // Prefab templates stay out of play under an inactive parent; only their clones fall.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        scene.goods = new[]
        {
            Good(prefabs, "Snack", ConsumeGood.RarityEnum.Common),
            Good(prefabs, "Phone", ConsumeGood.RarityEnum.Uncommon),
            Good(prefabs, "Watch", ConsumeGood.RarityEnum.Rare),
            Good(prefabs, "Yacht", ConsumeGood.RarityEnum.Exotic)
        };
        scene.collectables = new[]
        {
            Good(prefabs, "Wig", ConsumeGood.RarityEnum.Collectable),
            Good(prefabs, "Glasses", ConsumeGood.RarityEnum.Collectable),
            Good(prefabs, "Chain", ConsumeGood.RarityEnum.Collectable)
        };

        // GameManager, BackgroundScroller and the music source share one object.
        GameObject managers = new GameObject("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        BackgroundScroller scroller = managers.AddComponent<BackgroundScroller>();
        scene.music = managers.AddComponent<AudioSource>();
        // An AudioSource counts as playing for its clip's length, so the music reports playing for
        // 600 s of game time.
        scene.music.clip = new AudioClip { name = "Music", length = 600f };
        // The tests expect 20 catches to end the game and each catch to scroll by 95 / 20 = 4.75
        // units.
        gameManager.collectLimit = 20;
        scene.background = Child(null, "Background", new Vector3(0f, 45f, 5f)).transform;
        scene.factory1 = Child(null, "Factory1", new Vector3(-4f, -3f, 4f)).transform;
        scene.factory2 = Child(null, "Factory2", new Vector3(4f, -2f, 4f)).transform;
        // These names must match the scroller's field names exactly; see Serialize for what a
        // wrong name does.
        Serialize(scroller, ("backgroundMaterial", scene.background), ("Factory1", scene.factory1), ("Factory2", scene.factory2));

        GameObject time = new GameObject("Time");
        // The HUD containers start inactive so only the menu shows. The tests expect StartGame to
        // switch them on.
        time.SetActive(false);
        scene.timeText = Child(time.transform, "Time Text", new Vector3(0f, 0f, 0f)).AddComponent<TextMeshProUGUI>();
        scene.timeText.text = "00:00";
        GameObject score = new GameObject("Score");
        score.SetActive(false);
        scene.scoreText = Child(score.transform, "Score Text", new Vector3(0f, 0f, 0f)).AddComponent<TextMeshProUGUI>();
        scene.scoreText.text = "0";
        GameObject collectablesHud = new GameObject("Collectables");
        collectablesHud.SetActive(false);
        scene.slots = new Transform[3];
        for (int i = 0; i < scene.slots.Length; i++)
        {
            scene.slots[i] = Child(collectablesHud.transform, "Slot " + i, new Vector3(0f, 0f, 0f)).transform;
            // Each slot is also hidden on its own, so the HUD parent showing does not light it.
            scene.slots[i].gameObject.SetActive(false);
        }

        // The arm: five segments of length 1 from the shoulder at the bottom; the hand catches.
        GameObject body = Child(null, "Character", new Vector3(0f, -5f, 0f));
        body.AddComponent<SpriteRenderer>();
        scene.character = body.AddComponent<CharacterController>();
        // The shoulder at (0, -5) is the arm's pinned root. The segments sit at y = -4 + i, so
        // segment 0 is at -4 and the hand, segment 4, starts at (0, 0).
        scene.character.fixedSegment = Child(body.transform, "Shoulder", new Vector3(0f, -5f, 0f)).transform;
        scene.character.segments = new Transform[5];
        for (int i = 0; i < scene.character.segments.Length; i++)
        {
            GameObject segment = Child(body.transform, "Segment " + i, new Vector3(0f, -4f + i, 0f));
            segment.AddComponent<SpriteRenderer>();
            scene.character.segments[i] = segment.transform;
        }
        scene.hand = scene.character.segments[scene.character.segments.Length - 1];
        // Layer 6, the Collector layer named at the top of Build.
        scene.hand.gameObject.layer = LayerMask.NameToLayer("Collector");
        scene.hand.gameObject.AddComponent<Collector>();
        scene.hand.gameObject.AddComponent<Collider2D>().radius = 1f;
        scene.character.cursor = new GameObject("Cursor").transform;
        // Where the cursor is led during the end sequence. The bubble pieces start above this
        // point.
        scene.character.targetEndMousePosition = new Vector2(2f, -2f);
        scene.wig = Worn(body.transform, "Wig");
        scene.glasses = Worn(body.transform, "Glasses");
        scene.chain = Worn(body.transform, "Chain");
        Serialize(gameManager, ("audioSource", scene.music), ("collectablePositions", scene.slots), ("wigObject", scene.wig), ("glassesObject", scene.glasses), ("chainObject", scene.chain));

        ObjectSpawner spawner = new GameObject("ObjectSpawner").AddComponent<ObjectSpawner>();
        // Each list is a new copy, so changes to the spawner's lists leave the scene's arrays as
        // they are.
        spawner.objectsToSpawn = new List<GameObject>(scene.goods);
        // The tests expect each catch to cut the 1 s spawn interval by this multiplier times a
        // per-rarity step.
        spawner.spawnIntervalMultiplier = 0.1f;
        spawner.timeText = scene.timeText;
        spawner.collectibalesToSpawn = new List<GameObject>(scene.collectables);
        // Seconds of play after which the wig, glasses and chain fall, in that order.
        spawner.collectableSpawnTimes = new List<float> { 5f, 10f, 15f };
        ScoreManager scoreManager = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        scoreManager.scoreText = scene.scoreText;
        // The score manager reaches the spawner through this field; the tests read the spawner's
        // interval and startSpawning flag this way.
        scoreManager.objectSpawner = spawner;

        GameObject particles = new GameObject("Menu Particles");
        scene.menuParticles = particles.AddComponent<ParticleSystem>();
        particles.AddComponent<ParticleSystemController>().particleSystem = scene.menuParticles;
        scene.startScene = new GameObject("StartScene").AddComponent<StartScene>();
        // The menu objects (logo, start button, particles) and the three HUD containers that
        // StartGame swaps between.
        Serialize(scene.startScene, ("characterController", scene.character), ("logo", new GameObject("Logo")), ("startButton", new GameObject("Start Button")), ("time", time), ("score", score), ("collectables", collectablesHud), ("menuParticles", particles));

        // The bubble sinks onto the hand resting at targetEndMousePosition.
        GameObject bubble = new GameObject("Bubble");
        bubble.SetActive(false);
        scene.bubble = bubble.AddComponent<BubbleController>();
        AudioSource pop = bubble.AddComponent<AudioSource>();
        pop.clip = new AudioClip { name = "Pop", length = 1f };
        for (int i = 0; i < 4; i++)
        {
            // Four pieces at x 1.7, 1.9, 2.1 and 2.3, all at y 2.5. The Bubble tag lets
            // FindGameObjectsWithTag collect them, and each Rigidbody2D lets a burst push it.
            GameObject piece = Child(bubble.transform, "Bubble Piece " + i, new Vector3(1.7f + 0.2f * i, 2.5f, 0f));
            piece.tag = "Bubble";
            piece.AddComponent<SpriteRenderer>();
            piece.AddComponent<Rigidbody2D>();
        }
        GameObject bubbleSprite = Child(bubble.transform, "Bubble Sprite", new Vector3(2f, 2.5f, 0f));
        bubbleSprite.AddComponent<SpriteRenderer>();
        bubbleSprite.AddComponent<Collider2D>();
        bubbleSprite.AddComponent<Bubble>().bubbleController = scene.bubble;
        Serialize(scene.bubble, ("bubbleSprite", bubbleSprite.transform), ("bubbleSound", pop));

        SpriteRenderer backdrop = new GameObject("End Backdrop").AddComponent<SpriteRenderer>();
        // The end backdrop starts fully transparent. The end test expects alpha 1 once the
        // sequence finishes.
        backdrop.color = new Color(1f, 1f, 1f, 0f);
        scene.endText = new GameObject("End Text");
        scene.endText.SetActive(false);
        scene.endGameText = scene.endText.AddComponent<TextMeshProUGUI>();
        scene.endScene = new GameObject("EndScene").AddComponent<EndScene>();
        // The end panel is built with a RectTransform.
        Serialize(scene.endScene, ("_characterController", scene.character), ("_bubble", bubble), ("_bubbleController", scene.bubble), ("endMaterialMat", backdrop), ("endPanel", new GameObject("End Panel", typeof(RectTransform)).transform), ("endText", scene.endText), ("endGameText", scene.endGameText), ("quitButton", new GameObject("Quit Button")));
        new GameObject("AudioManager").AddComponent<AudioManager>();

        // One frame, as a scene load would run, before the caller sees the scene.
        PlayerLoop.Frame(1f / 60f);
        return scene;
    }

    /// <summary>
    /// Runs the given seconds of frames at 60 a second.
    /// </summary>
    public static void Wait(float seconds)
    {
        // Rounds to whole frames: 0.5 s is 30 frames and 1.1 s is 66. Anything under 1/120 s, or
        // negative, runs no frame.
        for (int frame = (int)System.Math.Round(seconds * 60f); frame > 0; frame--)
        {
            PlayerLoop.Frame(1f / 60f);
        }
    }

    /// <summary>
    /// One line of what the player sees: clock, score, lit HUD slots, what the character wears and
    /// the end text once it shows.
    /// </summary>
    public string Describe()
    {
        // activeSelf reads each slot's own flag, whether or not its parent is active.
        int lit = System.Array.FindAll(slots, slot => slot.gameObject.activeSelf).Length;
        List<string> worn = new List<string>();
        // The order is fixed, so the output reads, for example, "wears wig, chain".
        foreach (GameObject item in new[] { wig, glasses, chain })
        {
            if (item.activeSelf)
            {
                worn.Add(item.name.ToLowerInvariant());
            }
        }
        // For example, "time 00:02 | score 180 | collectables 1/3 | wears nothing".
        string line = $"time {timeText.text} | score {scoreText.text} | collectables {lit}/{slots.Length} | wears {(worn.Count > 0 ? string.Join(", ", worn) : "nothing")}";
        return endText.activeSelf ? line + " | " + endGameText.text : line;
    }

    /// <summary>
    /// Sets fields by name, private ones included, as Unity's serializer does from the scene file.
    /// </summary>
    public static void Serialize(object component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            // GetField only sees private fields declared on the runtime type itself, not those of
            // its base classes. A name it cannot find gives null and throws
            // NullReferenceException. A value of the wrong type makes SetValue throw
            // ArgumentException.
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        }
    }

    private static GameObject Child(Transform parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent;
        // Setting position sets the world position, whatever the parent.
        child.transform.position = position;
        return child;
    }

    private static GameObject Good(Transform prefabs, string title, ConsumeGood.RarityEnum rarity)
    {
        GameObject good = Child(prefabs, title, new Vector3(0f, 0f, 0f));
        SpriteRenderer sprite = good.AddComponent<SpriteRenderer>();
        good.AddComponent<Collider2D>();
        ConsumeGood consume = good.AddComponent<ConsumeGood>();
        consume.rarityValue = rarity;
        // The tests rely on these numbers. A good falls about 3 units a second (5.5 to about 2.5
        // after 1 s), and its spin turns back every 1.5 s.
        Serialize(consume, ("title", title), ("fallSpeed", 3f), ("rotationSpeed", 20f), ("directionChangeInterval", 1.5f), ("spriteRenderer", sprite));
        return good;
    }

    private static GameObject Worn(Transform body, string name)
    {
        // Placed at the body's position (0, -5) and hidden until its collectable is caught.
        GameObject item = Child(body, name, new Vector3(0f, -5f, 0f));
        item.AddComponent<SpriteRenderer>();
        item.SetActive(false);
        return item;
    }
}
