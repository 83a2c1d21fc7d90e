/*
 * Fills one ranking row from a server score. A score without a player is labelled Best Score. The
 * profile image's material has its _GrayscaleAmount set to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultRankingItem : MonoBehaviour
{
    [SerializeField]
    public RawImage profileImage;
    [SerializeField]
    public TextMeshProUGUI nameText;
    [SerializeField]
    public TextMeshProUGUI scoreText;

    public void SetScoreInfo(Server.Score score)
    {
        profileImage.material.SetFloat("_GrayscaleAmount", 1);

        nameText.text = score.player == null ? "Best Score" : score.player.name;
        scoreText.text = score.scoreMax.ToString();
    }

    public string Name
    {
        get
        {
            return nameText.text;
        }
        set
        {
            nameText.text = value;
        }
    }

}
