/*
 * Runs one level of a brick-breaking game as a scene-wide singleton. Start loads the saved level,
 * applies boosts bought earlier from PlayerPrefs and spawns a ball on the paddle. Update then
 * drives a state machine that waits for input and watches for a win (no bricks left) or a loss
 * (move limit below zero). Collision scripts report hits through BallCollider, PaddleCollider and
 * FloorCollider, which update the score, the brick count, the move limit and the live ball count.
 * Brick hits roll for bonus drops with odds that depend on the level band. Timed effects are
 * reverted by string-named Invoke calls, and a win writes star, unlock and progress keys to
 * PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.Analytics;
using Assets.SimpleAndroidNotifications;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// States of the game loop; Update only acts on Start and Playing, and the grow-in tween in
    /// CreateBall is what moves PreStart and Again on to Start.
    /// </summary>
    public enum GameState
    {
        Start,
        Playing,
        Won,
        Lose,
        LostAllLives,
        Pause,
        Again,
        PreStart
    }

    public GameState CurrentGameState;

    /// <summary>
    /// Prefab cloned by CreateBall; the ball field holds the ball currently tracked for launching,
    /// fire checks and multi-ball cloning, and it is reassigned or re-found when that ball is gone.
    /// </summary>
    public GameObject ballInstance;
    public GameObject paddle;
    public GameObject ball;

    public GameObject BStar;
    public GameObject BSuperStar;
    public GameObject BFireball;
    public GameObject BScale;
    public GameObject BLive;
    public GameObject ScoreAnimation;
    public Sprite BBall;
    public static GameManager Instance { get; set; }

    /// <summary>
    /// bricksNumber starts at the level's brick total and drops only when a plain brick is
    /// destroyed in BallCollider; Update declares a win once it reaches zero.
    /// </summary>
    public int Score;
    public int bricksNumber;

    public int startBricks;

    public int maxLevel;

    private GameObject[] allBricks;

    [SerializeField] UiManager uiManager;

    bool paddleIsLarge;
    [SerializeField] GameObject tutorialFinger;
    /// <summary>
    /// Balls in play, set to 1 by CreateBall, raised by extra-ball drops and lowered by
    /// FloorCollider; reaching zero loses the level.
    /// </summary>
    public int CountBalls;

    [SerializeField] ObjectPool _textScorePooling;
    /// <summary>
    /// Seconds spent in the Playing state, summed each frame in Update.
    /// </summary>
    public float TimeGameplay;

    void Start()
    {
        // A second GameManager leaves Instance unchanged and skips all setup.
        if (Instance != null) return;
        Instance = this;
        CurrentGameState = GameState.PreStart;
        
        // GetInt returns 0 for a missing key: a first run loads level 1 and stores it for the next
        // run.
        int currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        if(currentLevel == 0)
        {
            currentLevel = 1;
            PlayerPrefs.SetInt("CurrentLevel", 1);
        }
        
        Application.targetFrameRate = 300;
        
        // Must come before the reads of LevelNumber and SumBricks below.
        LevelsManager.Instance.GetLevel(currentLevel);
        if (LevelsManager.Instance.LevelNumber > 5)
            tutorialFinger.SetActive(false);
        allBricks = GameObject.FindGameObjectsWithTag("Brick");
        bricksNumber = LevelsManager.Instance.SumBricks;
        startBricks = bricksNumber;
        print(bricksNumber);
        
        // Paddle and fire boosts are applied here, but their PlayerPrefs flags stay set until
        // StartGame clears them and schedules the revert.
        if(PlayerPrefs.GetInt("Paddle") == 1)
        {
            paddle.GetComponent<PaddleScript>().PaddleExtraLarge();
            paddleIsLarge = true;
        }
        CreateBall();
        if(PlayerPrefs.GetInt("Fireball") == 1)
        {
            ball.GetComponent<BallScript>().SetFireBall(true);
            becomeBrickToTrigger(true);
        }
        // The move-limit boost is consumed at once: the flag is cleared and the level's limit
        // grows by 5, so a limit of 20 becomes 25.
        if(PlayerPrefs.GetInt("Limit") == 1)
        {
            PlayerPrefs.SetInt("Limit", 0);
            LevelsManager.Instance.LimitLevel += 5;
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (CurrentGameState)
        {
            case GameState.Start:
                
                // Space or the end of the first touch launches the ball; this state is only
                // entered after the tween in CreateBall ends, so input during the tween is
                // ignored.
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    StartGame();
                }

                if (Input.touchCount > 0)
                {
                    if(Input.GetTouch(0).phase == TouchPhase.Ended)
                        StartGame();
                    
                }
                
                break;
            case GameState.Playing:
                TimeGameplay += Time.deltaTime;
                // check if won
                if (bricksNumber <= 0)
                {
                    SaveLevel();
                    CurrentGameState = GameState.Won;
                    var blocks = FindObjectsOfType<Block_Script>();
                    foreach(var block in blocks)
                    {
                        Destroy(block.gameObject);
                    }
                    
                }
                
                // check if lost
                if(LevelsManager.Instance.LimitLevel < 0)
                {
                    GameObject[] Balls = GameObject.FindGameObjectsWithTag("Ball");
                    foreach(var ball in Balls)
                        Destroy(ball);
                    CurrentGameState = GameState.Lose;
                }


                break;
            case GameState.Again:
                
                break;
            default:

                break;
        }
    }
    void StartGame()
    {
        // tell the ball script to start moving and change our game state to playing

        ball.GetComponent<BallScript>().StartBall();
        // Turning off kinematic mode hands the ball to the physics engine, and unparenting stops
        // it following the paddle.
        ball.GetComponent<Rigidbody2D>().isKinematic = false;

        ball.transform.SetParent(null);
        CurrentGameState = GameState.Playing;
        // Boost flags are consumed on launch; the revert timers name their methods as strings, so
        // renaming ChangeFireBalls or ReturnPaddleScale breaks them without a compile error.
        if (PlayerPrefs.GetInt("Fireball") == 1)
        {
            PlayerPrefs.SetInt("Fireball", 0);
            Invoke("ChangeFireBalls", 15);
        }
        
        if (PlayerPrefs.GetInt("Paddle") == 1)
        {
            PlayerPrefs.SetInt("Paddle", 0);
            Invoke("ReturnPaddleScale", 35);
        }
    }

    void CreateBall()
    {
        // A new ball replaces all others, so the count restarts at one.
        CountBalls = 1;
        ball = Instantiate(ballInstance, paddle.transform.position, Quaternion.identity);
        ball.transform.SetParent(paddle.transform);

        // Lifts the ball 0.55 units above the paddle's pivot.
        ball.transform.position = new Vector3(ball.transform.position.x, ball.transform.position.y + 0.55f, ball.transform.position.z);
        Vector3 scale = ball.transform.localScale;
        // Shrinks the ball to zero at once, then grows it back to its prefab scale over 1.5 s
        // after a 0.5 s delay; only when that finishes does the state become Start, so launching
        // is possible about 2 s after creation.
        ball.transform.DOScale(0, 0);
        ball.transform.DOScale(scale, 1.5f).SetDelay(0.5f).SetEase(Ease.OutBounce).OnComplete(delegate { CurrentGameState = GameState.Start;});
    }
    
    /// <summary>
    /// Results are stored under the level number as a string, holding stars plus one, so 1 means
    /// unlocked without stars and 0 means no entry. A stored 0 or 1 is always overwritten, a higher
    /// value only by a better one: a stored 3 with a new 1-star result (value 2) stays 3.
    /// </summary>
    private void SaveLevel()
    {
        var level = PlayerPrefs.GetInt(LevelsManager.Instance.LevelNumber.ToString());
        if (level == 0 || level == 1)
        {
            PlayerPrefs.SetInt(LevelsManager.Instance.LevelNumber.ToString(), LevelsManager.Instance.GetStarsLevel() + 1);
        }
        else 
        if (LevelsManager.Instance.GetStarsLevel() + 1 > level)
        {
            PlayerPrefs.SetInt(LevelsManager.Instance.LevelNumber.ToString(), LevelsManager.Instance.GetStarsLevel() + 1);

        }
        // Unlocks the next level with value 1 unless it already has a result.
        if(PlayerPrefs.GetInt((LevelsManager.Instance.LevelNumber + 1).ToString()) == 0)
            PlayerPrefs.SetInt((LevelsManager.Instance.LevelNumber + 1).ToString(),1);
        
        if(LevelsManager.Instance.LevelNumber < maxLevel)
        {
            // The next level's target is fetched from LevelsManager only once and cached under
            // TargetLevel plus its number.
            if (PlayerPrefs.GetInt("TargetLevel" + (LevelsManager.Instance.LevelNumber + 1)) == 0)
            {
                int newLevelSum = LevelsManager.Instance.GetDataLevel(LevelsManager.Instance.LevelNumber + 1);
                PlayerPrefs.SetInt("TargetLevel" + (LevelsManager.Instance.LevelNumber + 1),
                    newLevelSum);
            }

            // Advances the stored current level by one, treating a missing key as 1, so the next
            // Start loads the following level.
            PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel",1)+1);
            
            int currentLevel = PlayerPrefs.GetInt("CurrentLevel");
            int lastLevel = PlayerPrefs.GetInt("LastLevel");
            // LastLevel keeps the highest level reached; only a new high, from level 5 on,
            // replaces the reminder notification: the old one is cancelled by its saved id and a
            // new one is scheduled 71 hours ahead.
            if (currentLevel > lastLevel)
            {
                PlayerPrefs.SetInt("LastLevel", currentLevel);
                if (currentLevel >=5) {
                    int notifyId = PlayerPrefs.GetInt("notify_level_id");
                    if(notifyId>0)
                    {
                        NotificationManager.Cancel(notifyId);
                    }
                    notifyId = NotificationManager.SendWithAppIcon(TimeSpan.FromHours(71), Application.productName, "Level " + currentLevel + " waiting for you!", Color.white,NotificationIcon.Bell);
                    
                   
                    PlayerPrefs.SetInt("notify_level_id", notifyId);
                }
                
            }
        }
        else
        {
            // At the last level nothing advances; an analytics event records the level number and
            // the current gold instead.
            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
            eventParameters.Add("Levels",LevelsManager.Instance.LevelNumber);
            eventParameters.Add("Coins",PlayerPrefs.GetInt("Gold"));
            Analytics.CustomEvent("finish_levels", eventParameters);
            
            
        }
    }

    /// <summary>
    /// Scores a ball hit by brick type. Block bricks get nothing here; gold, silver and bronze call
    /// HitMe and score 100, 50 and 30 without touching the brick count; every other type scores 20,
    /// lowers bricksNumber and is destroyed. Only bronze and the other types roll for a bonus drop.
    /// </summary>
    public void BallCollider(GameObject col)
    {
        switch (col.tag)
        {
            case "Brick":
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.BrickSound();
                }
                if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.block)
                {
                   
                }
                else if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.gold)
                {
                    col.GetComponent<Block_Script>().HitMe();
                    Score += 100;
                    
                    ShootScorePopup(col.transform.position, 100);
                }
                else if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.silver)
                {
                    col.GetComponent<Block_Script>().HitMe();
                    ShootScorePopup(col.transform.position, 50);
                    Score += 50;
                }
                else if (col.GetComponent<Block_Script>().CurrentType == Block_Script.TypeBrick.bronze)
                {
                    ChanceToBonus(col.transform.position);
                    col.GetComponent<Block_Script>().HitMe();
                    ShootScorePopup(col.transform.position, 30);
                    Score += 30;
                }
                else
                {
                    Block_Script currentBlock = col.GetComponent<Block_Script>();
                    // Bricks flagged IsExplosion are still destroyed but neither score, drop
                    // bonuses nor lower the count.
                    if (!currentBlock.IsExplosion)
                    {
                        ChanceToBonus(col.transform.position);
                        ShootScorePopup(col.transform.position, 20);
                        bricksNumber--;
                        col.GetComponent<Block_Script>().PlayAnimation();
                        Score += 20;
                    }
                    Destroy(col);
                }
                break;
        }
    }


    private void ShootScorePopup(Vector3 posScore, int score)
    {
        // Takes a text object from the pool and has it show the score at the given position.
        GameObject getTextScore = _textScorePooling.GetObject();

        getTextScore.GetComponent<TextScoreScript>().PlayTextScore(posScore, score);

    }

    /// <summary>
    /// Handles objects reaching the paddle: pickups are handed to uiManager, star pickups also add
    /// score, and each ball bounce costs one move.
    /// </summary>
    public void PaddleCollider(GameObject col)
    {
        switch (col.tag)
        {
            case "Live":
                uiManager.CollectBonus(col);
                break;
            case "Star":
                Score += 100;
                ShootScorePopup(col.transform.position, 100);
                uiManager.CollectBonus(col);
                break;
            case "SuperStar":
                ShootScorePopup(col.transform.position, 200);
                uiManager.CollectBonus(col);
                Score += 200;
                break;
            case "Ball":
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PaddleSound();
                }
                LevelsManager.Instance.LimitLevel--;
                break;
            case "FireBall":
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PaddleSound();
                }
                // Every ball in play becomes a fire ball; ball is re-found first if it is gone, so
                // later isFireBall checks on it see the change.
                var balls = GameObject.FindGameObjectsWithTag("Ball");
                if (ball == null)
                {
                    ball = GameObject.FindGameObjectWithTag("Ball");
                    ball.GetComponent<BallScript>().SetFireBall(true);
                }
                foreach (var ball in balls)
                {
                    if (ball.GetComponent<BallScript>() != null)
                        ball.GetComponent<BallScript>().SetFireBall(true);
                }
                // Each pickup schedules its own 10 s revert and earlier ones stay pending, so the
                // fire ends 10 s after the earliest pending pickup.
                Invoke("ChangeFireBalls", 10);
                Destroy(col);
                becomeBrickToTrigger(true);
                break;
            case "LargePaddle":
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.BonusSound();
                }
                // A revert is only scheduled when the paddle is not already large, so repeated
                // pickups keep the first timer instead of stacking them.
                if(!paddleIsLarge)
                    Invoke("ReturnPaddleScale", 35);
                PaddleLarge();
                Destroy(col);
                break;
        }
    }

    void PaddleLarge()
    {
        paddle.GetComponent<PaddleScript>().PaddleLarge();
        paddleIsLarge = true;
    }

    void ReturnPaddleScale()
    {
        paddle.GetComponent<PaddleScript>().PaddleRegular();
        paddleIsLarge = false;
    }

    /// <summary>
    /// Replaces all balls with one new ball on the paddle and clears fire mode; Again does nothing
    /// in Update, so play waits until the tween in CreateBall switches to Start.
    /// </summary>
    public void RestBallPaddle()
    {
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject oldBall in balls)
        {
            Destroy(oldBall);
        }
        CreateBall();
        ChangeFireBalls();
        CurrentGameState = GameState.Again;
    }

    void ChangeFireBalls()
    {
        var balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (var ball in balls)
        {
            ball.GetComponent<BallScript>().SetFireBall(false);
        }
        becomeBrickToTrigger(false);
    }

    /// <summary>
    /// With flag true, bricks of any type but block get trigger colliders, so a fire ball passes
    /// through them instead of bouncing; block bricks stay solid either way. Every Brick-tagged
    /// object needs a Block_Script and a BoxCollider2D.
    /// </summary>
    void becomeBrickToTrigger(bool flag)
    {
        //To work thought the fire
        GameObject[] Bricks = GameObject.FindGameObjectsWithTag("Brick");
        foreach (var brick in Bricks)
        {
            if (brick.GetComponent<Block_Script>().CurrentType != Block_Script.TypeBrick.block)
            {
                brick.GetComponent<BoxCollider2D>().isTrigger = flag;
            }
        }
    }

    /// <summary>
    /// Handles objects reaching the floor: balls are counted down and removed, anything else is
    /// simply destroyed.
    /// </summary>
    public void FloorCollider(GameObject col)
    {
        switch (col.tag)
        {
            case "Ball":
                CountBalls--;
                Destroy(col);
                if(CountBalls <= 0)
                {
                    // play lose sound
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.PlayLoseSound();
                    }
                    CurrentGameState = GameState.Lose;
                    CountBalls = 1;
                } else if(CountBalls >= 1)
                {
                    // Destroy takes effect at the end of the frame, so the search still returns
                    // col and it is filtered out; ball becomes another live ball, or null if none
                    // is found.
                    ball = Array.Find(GameObject.FindGameObjectsWithTag("Ball"), b => b != col);
                }
                break;
            case "Star":
                Destroy(col);
                break;
            default:
                Destroy(col);
                break;
        }
    }

    /// <summary>
    /// Rolls for a bonus drop at a destroyed brick: levels up to 10 use easy odds, 11 to 30 normal
    /// odds, higher levels the chain below. Each roll is tried only after all earlier ones failed,
    /// and the first success ends the chain even when it spawns nothing. Here a star is 1 in 15 and
    /// a super star (14/15)(1/28), about 3.3%.
    /// </summary>
    void ChanceToBonus(Vector3 pos)
    {
        if (LevelsManager.Instance.LevelNumber <= 10)
        {
            MakeEasyChanceForStart(pos);
        }
        else
        if (LevelsManager.Instance.LevelNumber <= 30)
        {
            MakeNormalChanceForStart(pos);
        }
        else
        {
            if (UnityEngine.Random.RandomRange(0, 15) == 0)
            {
                Instantiate(BStar, pos, Quaternion.identity);
            }
            else
                if (UnityEngine.Random.RandomRange(0, 28) == 0)
            {
                Instantiate(BSuperStar, pos, Quaternion.identity);
            }
            else
                    if (UnityEngine.Random.RandomRange(0, 12) == 0)
            {
                if (ball != null)
                {
                    CountBalls++;
                    // Extra ball: clones the tracked ball at the brick, counts it and launches it.
                    // Ball-to-ball collisions are switched off for the whole Ball layer so balls
                    // pass through each other. With no tracked ball this roll only re-finds one
                    // and spawns nothing.
                    GameObject go = Instantiate(ball, pos, Quaternion.identity);
                    go.GetComponent<BallScript>().MoveFireBehindBall();
                    go.GetComponent<BallScript>().StartBall();

                    Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ball"), LayerMask.NameToLayer("Ball"), true);
                   
                }
                else
                    ball = GameObject.FindGameObjectWithTag("Ball");
            }
            else
                    if (UnityEngine.Random.RandomRange(0, 38) == 0)
            {
                Instantiate(BScale, pos, Quaternion.identity);
            } else
                    if (UnityEngine.Random.RandomRange(0,125) == 0)
            {
                if (ball == null)
                    ball = GameObject.FindGameObjectWithTag("Ball");
                if (ball != null)
                {
                    // No fire-ball pickup drops while the tracked ball is already on fire.
                    if(!ball.GetComponent<BallScript>().isFireBall)
                        Instantiate(BFireball, pos, Quaternion.identity);
                }
                
            }
            else
                    if (UnityEngine.Random.RandomRange(0,80) == 0
            )
            {
                Instantiate(BLive, pos, Quaternion.identity);
            }
        }
        
    }
    
    /// <summary>
    /// Easy odds for levels up to 10. Each comment gives a single roll; chained, a star's real
    /// chance is (39/40)(23/24)(49/50)(1/10), about 9.2%.
    /// </summary>
    void MakeEasyChanceForStart(Vector3 pos)
    {
        if (UnityEngine.Random.RandomRange(0, 40) == 0)//1/40 chance
        {
            if (ball == null)
                ball = GameObject.FindGameObjectWithTag("Ball");
            if (ball != null)
            {
                if(!ball.GetComponent<BallScript>().isFireBall)
                    Instantiate(BFireball, pos, Quaternion.identity);
            }
                
        }
        else
        if (UnityEngine.Random.RandomRange(0, 24) == 0)//1/24 chance
        {
            Instantiate(BScale, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0,50) == 0)//1/50 chance
        {
            Instantiate(BLive, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 10) == 0)//1/10 chance
        {
            Instantiate(BStar, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 14) == 0)//1/14 chance
        {
            Instantiate(BSuperStar, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 8) == 0)//1/8 chance
        {
            if (ball != null)
            {
                CountBalls++;
                GameObject go = Instantiate(ball, pos, Quaternion.identity);
                go.GetComponent<BallScript>().MoveFireBehindBall();
                go.GetComponent<BallScript>().StartBall();
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ball"), LayerMask.NameToLayer("Ball"), true);
            }
            else
                ball = GameObject.FindGameObjectWithTag("Ball");
                
        }
    }

    /// <summary>
    /// Normal odds for levels 11 to 30, chained the same way, with rarer drops than the easy table:
    /// a life is 1 in 60 instead of 1 in 50.
    /// </summary>
    void MakeNormalChanceForStart(Vector3 pos)
    {
        if (UnityEngine.Random.RandomRange(0, 75) == 0)//1/75 chance
        {
            if (ball == null)
                ball = GameObject.FindGameObjectWithTag("Ball");
            if (ball != null)
            {
                if(!ball.GetComponent<BallScript>().isFireBall)
                    Instantiate(BFireball, pos, Quaternion.identity);
            }
        }
        else
        if (UnityEngine.Random.RandomRange(0, 30) == 0)//1/30 chance
        {
            Instantiate(BScale, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 60) == 0)//1/60 chance
        {
            Instantiate(BLive, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 12) == 0)//1/12 chance
        {
            Instantiate(BStar, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 18) == 0)//1/18 chance
        {
            Instantiate(BSuperStar, pos, Quaternion.identity);
        }
        else
        if (UnityEngine.Random.RandomRange(0, 10) == 0)//1/10 chance
        {
            if (ball != null)
            {
                CountBalls++;
                GameObject go = Instantiate(ball, pos, Quaternion.identity);
                go.GetComponent<BallScript>().MoveFireBehindBall();
                go.GetComponent<BallScript>().StartBall();
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Ball"), LayerMask.NameToLayer("Ball"), true);
            }
            else
                ball = GameObject.FindGameObjectWithTag("Ball");
        }
    }
}
