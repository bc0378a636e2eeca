/*
 * Runs the level scene headlessly and checks its status line. Each test first rebuilds the scene
 * on emptied PlayerPrefs, then drives it with text commands such as "wait", "space", "hit",
 * "paddle" and "floor", and asserts on the status string the last command returns. The tests also
 * check GameManager, LevelsManager, the scene panels, PlayerPrefs and the recorded analytics
 * events. Parallel test runs are disabled for the assembly, so tests run one at a time and do not
 * clash over these shared prefs and singletons.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    // Builds the level scene on fresh prefs; CurrentLevel is set when level > 0.
    static void Open(int level = 0, string pref = null)
    {
        // Clearing every pref first keeps progress, boosters and notification ids from one test
        // out of the next.
        PlayerPrefs.DeleteAll();
        if (level > 0) PlayerPrefs.SetInt("CurrentLevel", level);
        // With a null pref no booster key is set; "Paddle Fireball Limit" sets those three keys to
        // 1.
        foreach (string key in pref?.Split(' ') ?? new string[0]) PlayerPrefs.SetInt(key, 1);
        Scenes.BuildLevel();
    }

    /// <summary>
    /// ToArray makes every command run in order; only the last command's status string is returned.
    /// </summary>
    static string Play(params string[] commands) => commands.Select(Scenes.Level).ToArray().Last();

    /// <summary>
    /// The bonus appears at (0, -2) with no rotation, so a following "paddle" command can collect
    /// it.
    /// </summary>
    static void Drop(GameObject bonusPrefab) => Object.Instantiate(bonusPrefab, new Vector3(0, -2), Quaternion.identity);

    /// <summary>
    /// Forcing Playing with zero bricks and stepping once reaches the win path without breaking
    /// every brick.
    /// </summary>
    static void Win()
    {
        GameManager.Instance.CurrentGameState = GameManager.GameState.Playing;
        GameManager.Instance.bricksNumber = 0;
        Host.Step();
    }

    [Fact]
    public void FirstRunLoadsLevelOneAndAcceptsLaunchOnlyOnceTheBallHasGrown()
    {
        Open();
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(10, GameObject.FindGameObjectsWithTag("Brick").Length);
        Assert.True(Scenes.Finger.activeSelf);
        // Before 2.1 seconds have passed, space leaves the state at PreStart.
        Assert.StartsWith("state=PreStart score=0 bricks=10 moves=10 lives=3 balls=1", Play("space"));
        Assert.StartsWith("state=Start", Play("wait 2.1"));

        // Level 6 hides the finger hint and has 13 bricks.
        Open(6);
        Assert.False(Scenes.Finger.activeSelf);
        Assert.Equal(13, GameManager.Instance.bricksNumber);
    }

    [Theory]
    [InlineData("space")]
    [InlineData("touch")]
    public void SpaceOrAnEndedTouchLaunchesTheBall(string input)
    {
        Open();
        Assert.StartsWith("state=Playing", Play("wait 2.1", input));
        GameObject ball = GameManager.Instance.ball;
        Assert.False(ball.GetComponent<Rigidbody2D>().isKinematic);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.Null(ball.transform.parent);
    }

    [Fact]
    public void BricksScoreAndStepDownByType()
    {
        Open(4);
        Play("wait 2.1", "space");
        // Expected gains per hit: +50, +100, +30, then 0 for the second hit in row 1, then +20.
        // Only the last of these hits removes a brick, leaving 13 of 14.
        Assert.Contains("score=50 bricks=14", Play("hit 0 0"));
        Assert.Contains("score=150 bricks=14", Play("hit 0 1"));
        Assert.Contains("score=180 bricks=14", Play("hit 0 2"));
        Assert.Contains("score=180 bricks=14", Play("hit 1 2"));
        Assert.Contains("score=200 bricks=13", Play("hit 1 0"));
        var types = GameObject.FindGameObjectsWithTag("Brick").Take(4).Select(b => b.GetComponent<Block_Script>().CurrentType);
        Assert.Equal(new[] { Block_Script.TypeBrick.bronze, Block_Script.TypeBrick.silver, Block_Script.TypeBrick.normal, Block_Script.TypeBrick.gold }, types);
        Assert.Equal(14, GameObject.FindGameObjectsWithTag("Brick").Length);
        Assert.Contains("+20", Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(t => t.text));
    }

    [Fact]
    public void FireballDropsOnlyWhileTheBallIsNotOnFireAndBurnsTenSeconds()
    {
        Open();
        Play("wait 2.1", "space");
        // Seeding Random before each hit makes the bonus drops repeatable between runs.
        UnityEngine.Random.InitState(35);
        Play("hit 0 0");
        Assert.Contains("fireball=True", Play("paddle FireBall"));
        // While the fireball is on, bricks become triggers, so the ball passes through them.
        Assert.True(GameObject.FindGameObjectWithTag("Brick").GetComponent<BoxCollider2D>().isTrigger);
        UnityEngine.Random.InitState(35);
        // With the same seed, no FireBall bonus drops while the ball is already on fire.
        Play("hit 0 1");
        Assert.Null(GameObject.FindGameObjectWithTag("FireBall"));
        Assert.Contains("fireball=False", Play("wait 10"));
        Assert.False(GameObject.FindGameObjectWithTag("Brick").GetComponent<BoxCollider2D>().isTrigger);
    }

    [Fact]
    public void PaddlePickupsAndBallBounces()
    {
        Open();
        Play("wait 2.1", "space");
        GameManager game = GameManager.Instance;
        Drop(game.BStar);
        Assert.Contains("score=100", Play("paddle Star"));
        Drop(game.BSuperStar);
        Assert.Contains("score=300", Play("paddle SuperStar"));
        Drop(game.BLive);
        Assert.Contains("lives=4", Play("paddle Live"));
        Drop(game.BScale);
        Assert.Contains("paddle=1.5", Play("paddle LargePaddle"));
        Assert.Contains("moves=9", Play("paddle Ball"));
        // The trailing space stops this from matching "paddle=1.5"; after 35 seconds the large
        // paddle is back to normal size.
        Assert.Contains("paddle=1 ", Play("wait 35"));
    }

    [Fact]
    public void LosingTheLastBallCostsALifeUntilNoneAreLeft()
    {
        Open();
        Play("wait 2.1", "space");
        Assert.StartsWith("state=Again score=0 bricks=10 moves=10 lives=2 balls=1", Play("floor Ball"));
        Assert.StartsWith("state=Start", Play("wait 2.1"));
        // With no lives left, the next lost ball ends the game instead of restarting the level.
        Scenes.Ui.Lives = 0;
        Assert.StartsWith("state=LostAllLives", Play("space", "floor Ball"));
        Assert.True(Scenes.LosePanel.activeSelf);

        Open();
        Play("wait 2.1", "space");
        // With no moves left, one paddle bounce loses the game after 0.1 seconds, and the lives
        // count stays at 3.
        LevelsManager.Instance.LimitLevel = 0;
        Assert.StartsWith("state=LostAllLives", Play("paddle Ball", "wait 0.1"));
        Assert.Equal(3, Scenes.Ui.Lives);
    }

    [Fact]
    public void BreakingTheLastBrickWinsAndSavesProgress()
    {
        Open();
        // Level 1 has ten bricks in two rows of five; these hits break nine of them, and the last
        // hit follows below.
        Play("wait 2.1", "space", "hit 0 0", "hit 0 1", "hit 0 2", "hit 0 3", "hit 0 4", "hit 1 0", "hit 1 1", "hit 1 2", "hit 1 3");
        Assert.StartsWith("state=Won", Play("hit 1 4", "wait 0.1"));
        Assert.True(Scenes.WinPanel.activeSelf);
        Assert.All(Enumerable.Range(0, 3), i => Assert.True(Scenes.WinPanel.transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal(new[] { 4, 1, 10, 2, 2 }, new[] { "1", "2", "TargetLevel2", "CurrentLevel", "LastLevel" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void StarsCountTheMovesLeft()
    {
        Open();
        // Moves left map to stars as 7→3, 4→2, 3→1 and 0→0.
        int[] stars = new[] { 7, 4, 3, 0 }.Select(moves =>
        {
            LevelsManager.Instance.LimitLevel = moves;
            return LevelsManager.Instance.GetStarsLevel();
        }).ToArray();
        Assert.Equal(new[] { 3, 2, 1, 0 }, stars);
    }

    [Fact]
    public void SaveLevelKeepsTheBestAndRecordsOnlyOnce()
    {
        Open(1);
        // Pre-setting these keys to 3 checks that a zero-star win leaves them unchanged, while
        // CurrentLevel still advances to 2.
        foreach (string key in new[] { "1", "2", "TargetLevel2", "LastLevel" }) PlayerPrefs.SetInt(key, 3);
        LevelsManager.Instance.LimitLevel = 0;
        Win();
        Assert.Equal(new[] { 3, 3, 3, 3, 2 }, new[] { "1", "2", "TargetLevel2", "LastLevel", "CurrentLevel" }.Select(k => PlayerPrefs.GetInt(k)));

        Open(5);
        // The test reads the id back after the win and looks up the message scheduled under it.
        PlayerPrefs.SetInt("notify_level_id", 1000);
        Win();
        int id = PlayerPrefs.GetInt("notify_level_id");
        Assert.Equal("Level 6 waiting for you!", NotificationManager.Scheduled[id]);

        Open(6);
        Win();
        // Winning level 6 records finish_levels and leaves CurrentLevel at 6.
        Assert.Equal("finish_levels Levels=6 Coins=0", Analytics.Events.Last());
        Assert.Equal(6, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void MenuBoostersApplyAndAreSpentAtLaunch()
    {
        Open(1, "Paddle Fireball Limit");
        // The Limit booster adds 5 moves (10 to 15) and is used up while the level builds.
        Assert.EndsWith("moves=15 lives=3 balls=1 paddle=2 fireball=True", Play("wait 2.1"));
        Assert.Equal(0, PlayerPrefs.GetInt("Limit"));
        Play("space");
        Assert.Equal(0, PlayerPrefs.GetInt("Paddle") + PlayerPrefs.GetInt("Fireball"));
        // The fireball has ended after 15 seconds, but the paddle stays doubled until 35 seconds
        // in total.
        Assert.EndsWith("paddle=2 fireball=False", Play("wait 15"));
        Assert.EndsWith("paddle=1 fireball=False", Play("wait 20"));
    }
}
