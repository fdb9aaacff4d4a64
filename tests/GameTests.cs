/*
 * Tests the game on the full scene from Stage.Load, driven the way a player would. Each test
 * places the mouse, presses start, advances frames with PlayerLoop.Frame or Scene.Wait, then reads
 * positions, HUD text and private fields back through Stage.Field. Stage.NextSpawn,
 * Stage.DropOnHand and Stage.Falling handle spawning and catching. Stage.Log captures console
 * output so logged messages can be checked. Numbers such as the 20-catch limit, the one-unit arm
 * segments and the 0.1 spawn multiplier come from Scene.Build.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's jobs on the example's scene, run through its frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The same step Scene.Wait uses.
    /// </summary>
    private const float Frame = 1f / 60f;

    [Fact]
    public void StartButtonSwapsMenuForHudAndHandsTheArmTheMouse()
    {
        Scene scene = Stage.Load();
        Stage.MouseAt(1f, -2f);
        PlayerLoop.Frame(Frame);
        // Before StartGame the cursor stays at x 0 even though the mouse is at x 1.
        Assert.Equal(0f, scene.character.cursor.position.x);

        scene.startScene.StartGame();
        PlayerLoop.Frame(Frame);

        foreach (string menu in new[] { "logo", "startButton", "menuParticles" })
        {
            Assert.False(Stage.Field<GameObject>(scene.startScene, menu).activeSelf);
        }
        foreach (string hud in new[] { "time", "score", "collectables" })
        {
            Assert.True(Stage.Field<GameObject>(scene.startScene, hud).activeSelf);
        }
        Assert.Equal(1f, scene.character.cursor.position.x, 3);
        Assert.Equal(-2f, scene.character.cursor.position.y, 3);
        Assert.True(ScoreManager.Instance.objectSpawner.startSpawning);
    }

    [Fact]
    public void ArmReachesForTheMouseFromItsPinnedRootUpToItsMaximumLength()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        Vector2 root = scene.character.fixedSegment.position;

        Stage.MouseAt(1f, -2f);
        Scene.Wait(2f);
        Assert.True(Vector2.Distance(scene.hand.position, new Vector2(1f, -2f)) < 0.1f);
        // The first segment stays one segment length from the pinned root.
        Assert.Equal(1f, Vector2.Distance(root, scene.character.segments[0].position), 2);

        // (6, 3) lies 10 units from the root at (0, -5); the reach stops 5 units along that line.
        Stage.MouseAt(6f, 3f);
        Scene.Wait(2f);
        // The direction (6, 8) / 10 = (0.6, 0.8), times 5, is (3, 4). Added to the root (0, -5) it
        // gives (3, -1).
        Assert.True(Vector2.Distance(scene.hand.position, new Vector2(3f, -1f)) < 0.1f);
        Assert.Equal(root.y, scene.character.fixedSegment.position.y);
    }

    [Fact]
    public void GoodsSpawnAcrossThePlayFieldEachIntervalByRarityAndTheClockRuns()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        // From the next pick on, every roll lands in the uncommon band.
        Scene.Serialize(ScoreManager.Instance.objectSpawner, ("commonProbability", 0f), ("uncommonProbability", 1f));

        (GameObject first, int frames) = Stage.NextSpawn();
        // About the 1 s starting interval, with one frame of slack either way.
        Assert.InRange(frames, 59, 61);
        Assert.Equal(5.5f, first.transform.position.y);
        Assert.InRange(first.transform.position.x, -3f, 3f);

        (GameObject second, int _) = Stage.NextSpawn();
        Assert.Equal("Phone", second.name);
        Scene.Wait(0.5f);
        // About 2.5 s have passed since start: two spawns of about 1 s each, then 0.5 s.
        Assert.Equal("00:02", scene.timeText.text);
    }

    [Fact]
    public void GoodsFallSwayAndAreRemovedBelowTheScreen()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        // Keeps the hand far from the good so it is not caught while it falls.
        Stage.MouseAt(-5f, -5f);
        GameObject good = Stage.NextSpawn().good;
        good.transform.position = new Vector3(2f, 5.5f, 0f);

        Scene.Wait(1f);
        // 5.5 - 3 units/s × 1 s = 2.5, within frame-timing slack.
        Assert.InRange(good.transform.position.y, 2.45f, 2.55f);
        Assert.True(good.transform.position.x > 2.01f);

        // The spin turns back every 1.5 s, so the tilt shrinks again between 2.1 s and 3.4 s.
        Scene.Wait(1.1f);
        float tilt = good.transform.right.y;
        Scene.Wait(1.3f);
        Assert.True(good.transform.right.y < tilt);

        // After 6.4 s of falling at 3 units/s the good would be near y -13.7, far below the
        // screen, so it is expected destroyed.
        Scene.Wait(3f);
        Assert.True(good == null);
    }

    [Fact]
    public void CatchingAGoodScoresItsRarityAndShortensTheSpawnInterval()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();

        foreach (GameObject prefab in scene.goods)
        {
            // A caught good is expected destroyed, so it compares equal to null.
            Assert.True(Stage.DropOnHand(scene, prefab) == null);
        }

        // The four rarity scores add up to 180, and each catch counts once toward the limit.
        Assert.Equal(180f, ScoreManager.Instance.score);
        Assert.Equal("180", scene.scoreText.text);
        Assert.Equal(4, GameManager.InstanceGM.amountCollected);
        // 1 - 0.1 × 1.4 = 0.86 s.
        Assert.Equal(1f - 0.1f * (0.1f + 0.2f + 0.4f + 0.7f), Stage.Field<float>(ScoreManager.Instance.objectSpawner, "spawnInterval"), 4);
    }

    [Fact]
    public void EachCatchScrollsTheBackgroundWithParallax()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        float background = scene.background.position.y;
        float factory1 = scene.factory1.position.y;
        float factory2 = scene.factory2.position.y;

        Stage.DropOnHand(scene, scene.goods[0]);
        Scene.Wait(0.2f);

        // scrollLimit 95 over the collect limit of 20.
        Assert.Equal(background - 4.75f, scene.background.position.y, 3);
        Assert.Equal(factory1 - 4.75f, scene.factory1.position.y, 3);
        // Factory2 moves a third as far: 4.75 / 3 ≈ 1.583.
        Assert.Equal(factory2 - 4.75f / 3f, scene.factory2.position.y, 3);
    }

    [Fact]
    public void CollectablesFallOnTimeLightASlotAndDressTheCharacterOnce()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        Stage.MouseAt(-5f, -5f);

        // 5.1 s is past the wig's 5 s time but before the glasses' 10 s.
        Scene.Wait(5.1f);
        GameObject wig = Array.Find(Stage.Falling(), good => good.name == "Wig");
        Assert.DoesNotContain(Stage.Falling(), good => good.name == "Glasses");
        wig.transform.position = scene.hand.position;
        PlayerLoop.Frame(Frame);

        Assert.True(scene.slots[0].gameObject.activeSelf);
        Assert.True(scene.wig.activeSelf);
        // A collectable scores 100.
        Assert.Equal(100f, ScoreManager.Instance.score);

        string log = Stage.Log(() => Stage.DropOnHand(scene, scene.collectables[0]));
        Assert.Contains("Collectable Wig is already collected.", log);
        Assert.False(scene.slots[1].gameObject.activeSelf);

        // About 10.1 s have now passed, past the glasses' time.
        Scene.Wait(5f);
        Assert.Contains(Stage.Falling(), good => good.name == "Glasses");
    }

    [Fact]
    public void CollectLimitPlaysTheEndSequenceThroughToTheEndText()
    {
        Scene scene = Stage.Load();
        scene.startScene.StartGame();
        Stage.MouseAt(-5f, -5f);
        for (int i = 0; i < 20; i++)
        {
            Stage.DropOnHand(scene, scene.goods[0]);
        }
        // The twentieth catch reaches the collect limit and spawning stops. The clock is saved to
        // show that it froze.
        Assert.False(ScoreManager.Instance.objectSpawner.startSpawning);
        string clock = scene.timeText.text;

        Scene.Wait(5.5f);
        // After 5.5 s the cursor should have reached targetEndMousePosition (2, -2).
        Assert.True(Vector2.Distance(scene.character.cursor.position, scene.character.targetEndMousePosition) < 0.001f);
        Assert.True(scene.bubble.gameObject.activeSelf);
        Assert.False(scene.bubble.bubbleBurst);

        // Waits at most 600 frames (10 s) for the burst.
        for (int frames = 0; !scene.bubble.bubbleBurst && frames < 600; frames++)
        {
            PlayerLoop.Frame(Frame);
        }
        Assert.True(Stage.Field<AudioSource>(scene.bubble, "bubbleSound").isPlaying);
        Assert.False(Stage.Field<Transform>(scene.bubble, "bubbleSprite").gameObject.activeSelf);
        // Every tagged piece is expected to be pushed upward.
        Assert.All(GameObject.FindGameObjectsWithTag("Bubble"), piece => Assert.True(piece.GetComponent<Rigidbody2D>().velocity.y > 0f));

        Scene.Wait(7.5f);
        Assert.Equal(1f, Stage.Field<SpriteRenderer>(scene.endScene, "endMaterialMat").color.a);
        Assert.All(scene.character.GetComponentsInChildren<SpriteRenderer>(), sprite => Assert.Equal(0f, sprite.color.a));
        // The end state: opaque backdrop, character sprites fully transparent, panel at scale
        // 0.001, end text shown, and the clock unchanged since the limit.
        Assert.Equal(0.001f, Stage.Field<Transform>(scene.endScene, "endPanel").localScale.x);
        Assert.True(scene.endText.activeSelf);
        Assert.Equal("You consumed 20 important goods! Thanks to your efforts the economy must have grown a lot!", scene.endGameText.text);
        Assert.Equal(clock, scene.timeText.text);
    }

    [Fact]
    public void QuitButtonStopsTheProgram()
    {
        Stage.Reset();
        Console.SetIn(new StringReader("click quit\nwait 1\n"));
        // No "time" in the output means Describe never printed, so the loop ended before "wait 1"
        // ran.
        Assert.DoesNotContain("time", Stage.Log(Program.Main));
    }

    [Fact]
    public void MusicPlaysWhenTheSceneStarts()
    {
        Assert.True(Stage.Load().music.isPlaying);
    }

    [Fact]
    public void UnknownRarityAndNegativeMultiplierLeaveTheSpawnInterval()
    {
        Stage.Load();
        ScoreManager scores = ScoreManager.Instance;

        // An unknown rarity logs an error and changes neither score nor interval.
        string log = Stage.Log(() => scores.CollectConsumerable("Legendary"));
        Assert.Equal(0f, scores.score);
        Assert.Equal(1f, Stage.Field<float>(scores.objectSpawner, "spawnInterval"));
        Assert.Contains("Unbekanntes Raritätslevel: Legendary", log);

        scores.objectSpawner.spawnIntervalMultiplier = -1f;
        // A negative multiplier still scores the common good's 10. The interval stays at 1 and a
        // warning is logged.
        log = Stage.Log(() => scores.CollectConsumerable("Common"));
        Assert.Equal(10f, scores.score);
        Assert.Equal(1f, Stage.Field<float>(scores.objectSpawner, "spawnInterval"));
        Assert.Contains("darf nicht negativ", log);
    }

    [Fact]
    public void MoreCollectablesThanSlotsWarns()
    {
        Scene scene = Stage.Load();
        string log = Stage.Log(() =>
        {
            foreach (string collectable in new[] { "Wig", "Glasses", "Chain", "Hat" })
            {
                // Four names for three slots. The unknown Hat has no match and only logs.
                GameManager.InstanceGM.CollectCollectable(collectable);
            }
        });
        Assert.All(scene.slots, slot => Assert.True(slot.gameObject.activeSelf));
        Assert.Contains("No matching collectable or position for: Hat", log);
    }
}
