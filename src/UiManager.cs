using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's HUD (score, moves, lives), the win and lose panels, and the run's lives.
/// </summary>
public class UiManager : MonoBehaviour
{
    [SerializeField] Text scoreText;
    [SerializeField] Text movesText;
    [SerializeField] Text livesText;
    [SerializeField] GameObject winPanel;
    [SerializeField] GameObject losePanel;
    // The win panel's stars, one shown a star earned.
    [SerializeField] GameObject[] stars;
    public int Lives = 3;

    void Update()
    {
        GameManager game = GameManager.Instance;
        scoreText.text = game.Score.ToString();
        movesText.text = LevelsManager.Instance.LimitLevel.ToString();
        livesText.text = Lives.ToString();
        switch (game.CurrentGameState)
        {
            case GameManager.GameState.Lose:
                // A lost ball costs a life while lives and moves are left; otherwise the run ends.
                if (Lives > 0 && LevelsManager.Instance.LimitLevel >= 0)
                {
                    Lives--;
                    game.RestBallPaddle();
                }
                else
                {
                    game.CurrentGameState = GameManager.GameState.LostAllLives;
                    losePanel.SetActive(true);
                }
                break;
            case GameManager.GameState.Won:
                if (!winPanel.activeSelf)
                {
                    winPanel.SetActive(true);
                    int earned = LevelsManager.Instance.GetStarsLevel();
                    for (int i = 0; i < stars.Length; i++)
                        stars[i].SetActive(i < earned);
                }
                break;
        }
    }

    public void CollectBonus(GameObject bonus)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.BonusSound();
        }
        if (bonus.tag == "Live")
            Lives++;
        Destroy(bonus);
    }
}
