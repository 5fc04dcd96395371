/*
 * Rides generated levels through RunScene and checks that world parts and parallax pieces are laid
 * ahead of the player, filled with coins, obstacles and monkeys, and dropped behind. The night
 * level is checked for its own stage list, fill and ground materials, and scenery. The last test
 * writes a snapshot file for ParalaxManager on Android and checks the sprite it builds from that
 * file when its object activates.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Counts only components whose object is active in the hierarchy, so found objects that are
    /// inactive, such as collected coins, are left out.
    /// </summary>
    private static int Active<T>() where T : Component
    {
        return Engine.FindAll<T>().Count(c => c.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheLevelIsBuiltAheadFilledAndRecycledBehind()
    {
        // Invincibility keeps the rider going, so frames can run until x passes 700, with 6000
        // frames as the limit.
        RunScene run = RunScene.Riding(0, 150f);
        run.WithoutBoulder();
        run.Player.m_ParmanentInvincibility = true;
        WorldPart first = run.FirstPart;

        run.FramesUntil(() => run.Player.transform.position.x > 700f, 6000);

        LevelManager level = run.Level;
        Assert.True(level.m_WorldPartList.Count >= 3);
        Assert.Contains(level.m_WorldPartList, p => p is RandomWorldPart);
        Assert.Contains(level.m_WorldPartList, p => !(p is RandomWorldPart) && p.name.StartsWith("WorldPart_0"));
        WorldPart last = level.m_WorldPartList.Last();
        // The last part ends more than 70 past the player, and the first listed part ends less
        // than 75 behind it, so parts are laid ahead and dropped soon after being passed.
        Assert.True(last.transform.position.x + last.EndPoint.x > run.Player.transform.position.x + 70f);
        Assert.True(level.m_WorldPartList[0].transform.position.x + level.m_WorldPartList[0].EndPoint.x > run.Player.transform.position.x - 75f);
        // A destroyed Unity object compares equal to null, so this shows the first part was
        // destroyed. The next line shows it was not kept in the pool either.
        Assert.True(first == null);
        Assert.False(PoolManager.Instance.IsObjectInPool("WorldPart_00"));
        Assert.True(Active<Coin>() + run.Game.CoinsCollected > 0);
        Assert.True(Engine.FindAll<Obstacle>().Any() && Engine.FindAll<Monkey>().Count() > 1);
        // A milestone flag must be active unless super coin mode has already started, which
        // picking up the flag brings about.
        Assert.True(Active<MilestoneFlag>() == 1 || run.Coins.CurrentMode == CoinManager.Mode.Super);
    }

    [Fact]
    public void TheThirdStageLaysThePatternOfTwoWorldPartsAndThePlayerRidesIntoIt()
    {
        RunScene run = RunScene.Riding(0, 150f);
        run.WithoutBoulder();
        run.Player.m_ParmanentInvincibility = true;
        TutorialManager.Instance.SetTutorialDone(TutorialId.Parrot);
        // Adding 1500 to the distance moves the run on to the third stage, whose pattern is
        // checked below.
        run.Game.DistanceTravel(1500f);

        Assert.True(run.FramesUntil(() => run.Level.m_WorldPartList.Any(p => p.name == "WorldPart_1003"), 3000));
        WorldPart[] parts = run.Level.m_WorldPartList.ToArray();
        // The part named WorldPart_1003 must sit between WorldPart_02 and WorldPart_03 in the
        // list. The player must then reach part index 3 and pass the start of the part after it.
        int linker = System.Array.FindIndex(parts, p => p.name == "WorldPart_1003");
        Assert.Equal("WorldPart_02", parts[linker - 1].name);
        Assert.Equal("WorldPart_03", parts[linker + 1].name);
        Assert.True(run.FramesUntil(() => run.Level.m_CurrentWorldPart == 3 && run.Player.transform.position.x > parts[linker + 1].transform.position.x, 3000));
    }

    [Fact]
    public void TheNightLevelUsesTheNightStagesMaterialsAndScenery()
    {
        RunScene run = RunScene.Riding(1, 150f);
        run.WithoutBoulder();
        run.Player.m_ParmanentInvincibility = true;

        Assert.True(run.Game.m_MushroomParalax.gameObject.activeSelf);
        // The first part takes the night fill material. Assert.Same shows the level uses the night
        // stage list object itself, not a copy of it.
        Assert.Equal(run.Game.m_NightFillMaterial, run.FirstPart.m_Renderer.materials[0]);
        Assert.Same(DataManager.Instance.StageDataNight.m_StageList, run.Level.m_StageDifficulty);
        run.FramesUntil(() => run.Level.m_WorldPartList.Count >= 4, 3000);

        WorldPart part = run.Level.m_WorldPartList.First(p => !(p is RandomWorldPart) && p != run.FirstPart);
        // Ten frames pass before the ground material is checked. A cave part is expected to carry
        // it on its over renderer and any other part on its main renderer.
        run.Frames(10);
        Assert.Equal(part.m_IsCave ? part.m_OverRenderer.materials[1] : part.m_Renderer.materials[1], run.Game.m_NightGroundMaterial);
        Assert.True(run.FramesUntil(() => Active<DayNightAssetChanger>() > 0, 6000));
        DayNightAssetChanger scenery = Engine.FindAll<DayNightAssetChanger>().First(c => c.gameObject.activeInHierarchy);
        Assert.True(scenery.m_NightAsset.activeSelf);
        Assert.False(scenery.m_DayAsset.activeSelf);
    }

    [Fact]
    public void TheParallaxAddsPiecesAheadAndRecyclesThoseBehind()
    {
        RunScene run = RunScene.Riding(0);
        run.WithoutBoulder();
        Transform first = run.Background.m_FirstParalax;

        run.FramesUntil(() => run.Player.transform.position.x > 300f, 3000);

        // As with world parts, the first parallax piece is destroyed once it is behind, while
        // newer pieces keep the Paralax_0 prefix and one lies ahead of the player.
        Assert.True(first == null);
        Assert.True(run.Background.m_ParalaxList.Count >= 2);
        Assert.All(run.Background.m_ParalaxList, p => Assert.StartsWith("Paralax_0", p.name));
        Assert.True(run.Background.m_ParalaxList.Last().position.x > run.Player.transform.position.x);
    }

    [Fact]
    public void AParallaxSnapshotIsReadIntoASpriteOfTheSnapshotSize()
    {
        StartGame();
        // The platform is set to Android before the manager activates. The save folder is created
        // because the file is written into it directly.
        Application.platform = RuntimePlatform.Android;
        Directory.CreateDirectory(Application.persistentDataPath);
        byte[] png = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 8, 0, 0, 0, 4, 0 }.CopyTo(png, 0);
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "top.png"), png);
        GameObject go = new GameObject("ParalaxManager");
        // The object stays inactive while its lists are set, so the manager only reads "top" once
        // it activates.
        go.SetActive(false);
        ParalaxManager paralax = go.AddComponent<ParalaxManager>();
        paralax.m_ParalaxTopString = new System.Collections.Generic.List<string> { "top" };
        paralax.m_ParalaxBottomString = new System.Collections.Generic.List<string>();
        paralax.m_ForegroundString = new System.Collections.Generic.List<string>();
        paralax.m_ParalaxTopSprite = new System.Collections.Generic.List<Sprite>();
        go.SetActive(true);

        Sprite sprite = paralax.m_ParalaxTopSprite.Single();
        Assert.Equal(2048, sprite.texture.width);
        Assert.Equal(1024, sprite.texture.height);
        Assert.Equal(new Vector2(2048f, 1024f), sprite.rect.size);
        // The pivot is half the size in each direction: 2048 / 2 = 1024 and 1024 / 2 = 512.
        Assert.Equal(new Vector2(1024f, 512f), sprite.pivot);
    }
}
