/*
 * Drives the game's levels through text commands and checks the results. The commands load scenes,
 * swipe, move pieces into targets, click and wait. The tests then read back log lines, scene
 * objects, counters and stored PlayerPrefs. Each test starts from the new install that the base
 * class sets up. State is read through the shared Said, Count and Find helpers and the local
 * Exists and MeshArea checks. A cut piece gets a _0 or _1 suffix on its name, and later commands
 * use those names to address it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
    /// <summary>
    /// Looked up on every read, so after a load it returns the controller of the scene that is now
    /// loaded.
    /// </summary>
    static MainGameController Level { get { return Find<MainGameController>("Camera"); } }
    static bool Exists(string name) { return GameObject.Find(name) != null; }

    /// <summary>
    /// Area of the object's mesh, summed over its triangles.
    /// </summary>
    static float MeshArea(string name)
    {
        Mesh mesh = Find<MeshFilter>(name).mesh;
        float area = 0;
        // Steps three indices at a time because each triangle is a consecutive group of three
        // vertex indices.
        for (int t = 0; t < mesh.triangles.Length; t += 3)
        {
            Vector3 a = mesh.vertices[mesh.triangles[t]], b = mesh.vertices[mesh.triangles[t + 1]], c = mesh.vertices[mesh.triangles[t + 2]];
            // Half the absolute 2D cross product of two edges, using only x and y, so z is ignored
            // and winding cannot flip the sign; for (0,0), (2,0), (0,2) this gives |2·2 − 0·0| / 2
            // = 2.
            area += System.Math.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
        }
        return area;
    }

    [Fact]
    public void StartShowsScoreStageColoursAndTheFingerHintOnce()
    {
        // The same swipe is given twice so that a repeated hint would show up in the count below.
        Run("load Level_1", "swipe -2 5 2 5", "swipe -2 5 2 5");
        Assert.True(Said("Score text: 0/2") && Said("Finger trigger: FingerAnim1"));
        Assert.Equal(1, Count("Finger trigger: FingerAnim1Stay"));
        AlwaysHere here = Find<AlwaysHere>("AlwaysHere");
        Assert.Equal(here.LerpColors[1], Camera.main.backgroundColor);
        Assert.Equal(here.NumStageColors[1], Find<UnityEngine.UI.Image>("Star Image").color);

        Run("load Level_2", "swipe -2 5 2 5", "load Level_3", "swipe -2 5 2 5");
        Assert.True(Said("Finger trigger: FingerAnim2") && Said("Finger trigger: FingerAnim2Stay"));
        // Four Finger lines in all means each of the four triggers asserted above appeared exactly
        // once, and Level_3 added none.
        Assert.Equal(4, Engine.Said.Count(l => l.StartsWith("Finger")));
    }

    [Fact]
    public void CutSplitsIntoTwoPiecesOfTheColourAndCountsOnePerSwipe()
    {
        // A horizontal swipe through y = 0 replaces Red with Red_0 and Red_1.
        Run("load Level_1", "swipe -2 0 2 0");
        Assert.True(Said("Score text: 1/2") && Said("AlwaysHere plays Cut"));
        Assert.False(Exists("Red"));
        Assert.Equal(new Color(1, 0, 0), Find<MeshRenderer>("Red_1").material.GetColor("_TintColor"));
        // The precision of 4 compares to four decimal places, since the area is summed in floats.
        Assert.Equal(2f, MeshArea("Red_0"), 4);

        // The vertical swipe crosses both red halves yet counts as one step; the third swipe cuts
        // only Blue, so the total is 3.
        Run("swipe 0 -2 0 2", "swipe 2 0.5 6 0.5");
        Assert.Equal(3, Level.RealStepCount);
        Assert.True(new[] { "Red_0_0", "Red_0_1", "Red_1_0", "Red_1_1", "Blue_0", "Blue_1" }.All(Exists));
    }

    [Fact]
    public void SwipesThatMissTouchOrEndInsideCutNothingAndShowTheMissHintOnce()
    {
        // None of the three swipes cuts anything, yet the miss hint is shown only once, not three
        // times.
        Run("load Level_1", "swipe -2 3 6 3", "swipe -2 1 2 1", "swipe -2 0 0 0");
        Assert.Equal(0, Level.RealStepCount);
        Assert.True(Exists("Red") && Exists("Blue"));
        Assert.Equal(1, Count("TopPanel trigger: ShowTopPanel"));

        // The hint is still up at 2.5 seconds; after another half second and a further miss it has
        // been hidden and is shown a second time.
        Run("wait 2.5");
        Assert.False(Said("TopPanel trigger: HideTopPanel"));
        Run("wait 0.5", "swipe -2 3 6 3");
        Assert.True(Said("TopPanel trigger: HideTopPanel"));
        Assert.Equal(2, Count("TopPanel trigger: ShowTopPanel"));
    }

    [Fact]
    public void ConcaveOutlineIsCutAndRebuilt()
    {
        Run("load Level_3", "swipe 3.25 1.25 5.25 -0.75");
        Assert.Equal(3f, MeshArea("Blue"), 4);
        Run("swipe 4.5 -2 4.5 2");
        // The vertical cut splits the area of 3 into 0.5 + 2.5, and Blue_1 keeps a six-point
        // outline.
        Assert.Equal(0.5f, MeshArea("Blue_0"), 4);
        Assert.Equal(2.5f, MeshArea("Blue_1"), 4);
        Assert.Equal(6, Find<SlicedSprite>("Blue_1").Outline.Length);
    }

    [Fact]
    public void TargetsScoreOnlyPiecesOfTheirColourOnce()
    {
        // Pieces that enter the target of the other colour leave StarInGame at 2.
        Run("load Level_1", "swipe -2 0 6 0", "enter Red_0 BlueTarget", "enter Blue_0 RedTarget");
        Assert.Equal(2, Level.StarInGame);
        // Red_0 scores once; afterwards RedTarget's collider is disabled, and Red_1 adds nothing.
        Run("enter Red_0 RedTarget", "enter Red_1 RedTarget");
        Assert.Equal(1, Level.StarInGame);
        Assert.False(Find<Collider2D>("RedTarget").enabled);
        Run("enter Blue_1 BlueTarget");
        Assert.Equal(0, Level.StarInGame);

        // Green_0 counts only at GreenTarget. The sound check spans the whole test, so each of the
        // three scoring entries (red, blue, green) played exactly one Hit or Win.
        Run("load Level_3", "swipe -2 0 2 0", "enter Green_0 BlueTarget", "enter Green_0 GreenTarget");
        Assert.Equal(1, Level.StarInGame);
        Assert.Equal(3, Count("AlwaysHere plays Hit") + Count("AlwaysHere plays Win"));
    }

    /// <summary>
    /// The default swipe from x = -2 to 6 crosses both shapes, then one red and one blue piece each
    /// enter their own target.
    /// </summary>
    static void Win(string level, string swipe = "swipe -2 0 6 0")
    {
        Run("load " + level, swipe, "enter Red_0 RedTarget", "enter Blue_0 BlueTarget");
    }

    [Fact]
    public void WinningWithinTheLimitStoresProgressAndOneStarOnce()
    {
        // The stored 2 for Level_3 must not be lowered when winning Level_2 opens it.
        PlayerPrefs.SetInt("Level_3", 2);
        Win("Level_2");
        Assert.True(Said("BotPanel trigger: ShowBotPanelNextLevel") && Said("AlwaysHere plays Win"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level_2", 0));
        Assert.Equal(2, PlayerPrefs.GetInt("Level_3", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("StarCount", 0));
        // Winning the same level again leaves StarCount at 1.
        Win("Level_2");
        Assert.Equal(1, PlayerPrefs.GetInt("StarCount", 0));
    }

    [Fact]
    public void WinningOverTheLimitOpensTheNextLevelWithoutAStar()
    {
        // Three swipes where the score text shows 2: the win gives the bad panel, leaves Level_1
        // at 0 and only opens Level_2 with 1.
        Win("Level_1", "swipe -2 0 2 0");
        Run("swipe 0 -2 0 2", "swipe 2 0 6 0", "enter Blue_0 BlueTarget");
        Assert.True(Said("BotPanel trigger: ShowBotPanelBadNextLevel") && Said("AlwaysHere plays Bad"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level_1", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Level_2", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("StarCount", 0));
    }

    [Fact]
    public void WinningTheLastLevelOfAStageUnlocksItsAchievement()
    {
        // FirstAchiv is already 1, so the stage_1 result must come from the wins themselves.
        PlayerPrefs.SetInt("FirstAchiv", 1);
        Run("click Canvas SignInGooglePlay");
        Win("Level_1");
        Run("click Camera NextLevelLoad 2");
        Win("Level_2");
        Run("click Camera NextLevelLoad 3", "swipe -2 0 6 0.5", "enter Green_0 GreenTarget", "enter Blue_0 BlueTarget");
        Run("click Camera NextLevelLoad 4", "load MainMenu", "click Canvas OpenAchivement");
        Assert.True(Said("achievements: stage_1 100%"));
    }

    [Fact]
    public void NextResetAndBackLoadTheirScenesAndShowTheAd()
    {
        Run("load Level_1", "swipe -2 0 2 0", "click Camera NextLevelLoad 2");
        Assert.True(Said("AlwaysHere plays Next") && Said("scene Level_2") && Said("interstitial ad shows"));
        // Reset reloads Level_2 and shows the ad again, which restores Red and a zero step count.
        Run("swipe -2 0 2 0", "click Camera ResetLevel");
        Assert.Equal(2, Count("scene Level_2"));
        Assert.Equal(2, Count("interstitial ad shows"));
        Assert.True(Exists("Red") && Said("AlwaysHere plays Reset"));
        Assert.Equal(0, Level.RealStepCount);
        // Escape inside a level returns to the level menu.
        Run("key escape");
        Assert.True(Said("scene LevelMenu") && Exists("StarFill"));
    }

    [Fact]
    public void TriangulatorCoversAConcaveOutlineAndNeedsThreePoints()
    {
        Vector2[] corner = { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        // The L-shaped outline is passed in reverse order; six vertices give 6 − 2 = 4 triangles,
        // which is 12 indices.
        int[] triangles = new Triangulator(corner.Reverse().ToArray()).Triangulate();
        Assert.Equal(12, triangles.Length);
        // Fewer than three points yield an empty index array.
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 0) }).Triangulate());
    }
}
