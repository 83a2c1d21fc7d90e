using TMPro;
using UnityEngine;

/// <summary>
/// The stage score on the battle HUD: 500 per monster, 5000 per boss, and at a win 1000 per second
/// left and 10000 per surviving hero (all added by PlayManager).
/// </summary>
public class GameScorePanel : MonoBehaviour
{
    public static GameScorePanel SP;

    public TextMeshProUGUI scoreText;

    private int score;

    void Awake()
    {
        SP = this;
        RefreshText();
    }

    public void AddScore(int value)
    {
        score += value;
        RefreshText();
    }

    public void SetScore(int value)
    {
        score = value;
        RefreshText();
    }

    public int GetScore()
    {
        return score;
    }

    private void RefreshText()
    {
        if (scoreText != null)
            scoreText.text = score.ToString();
    }
}
