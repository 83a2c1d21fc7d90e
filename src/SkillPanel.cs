/*
 * Fades a skill-name banner in and out. ShowSkillName and HideSkillName only set a flag, and each
 * Update moves one shared alpha toward 1 or 0 and applies it to both the background image and the
 * text.
 */
using static EnumClass;
using UnityEngine;
using UnityEngine.UI;

public class SkillPanel : MonoBehaviour
{
    public static SkillPanel SP;

    public Image skillBgImage;
    public TMPro.TextMeshProUGUI skillNameText;
    public float fadeSpeed = 20f;

    private bool visible;
    private Color bgColor;
    private Color textColor;
    private float alpha;

    private void Awake()
    {
        SP = this;

        // The colors are cached once so that the fades change only alpha and keep the RGB set on
        // the components.
        bgColor = skillBgImage.color;
        textColor = skillNameText.color;
    }

    public void SetSkillKeyword(string keyword)
    {
        skillNameText.text = Singleton<DataManager>.instance.GetVaule("name_" + keyword);
    }

    public void ShowSkillName()
    {
        visible = true;
    }

    public void HideSkillName()
    {
        visible = false;
    }

    private void Update()
    {
        if (visible)
        {
            if (alpha < 1f)
            {
                // For example, with fadeSpeed 20 at 60 frames per second, alpha gains about 0.33
                // per frame and reaches 1 in three frames.
                alpha += Time.deltaTime * fadeSpeed;
                if (1f < alpha)
                    alpha = 1f;

                bgColor.a = alpha;
                textColor.a = alpha;
                skillBgImage.color = bgColor;
                skillNameText.color = textColor;
            }
        }
        else
        {
            if (0f < alpha)
            {
                alpha -= Time.deltaTime * fadeSpeed;
                if (alpha < 0f)
                    alpha = 0f;

                bgColor.a = alpha;
                textColor.a = alpha;
                skillBgImage.color = bgColor;
                skillNameText.color = textColor;
            }
        }
    }
}
