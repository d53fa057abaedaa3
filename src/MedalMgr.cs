/*
 * Shows a medal sprite on the result screen chosen by score, and hides it when it starts and
 * whenever isVisibleFalse is called. GameManager calls OnMedal with the final score and hides the
 * medal again when a new round gets ready.
 */
using UnityEngine;

public class MedalMgr : MonoBehaviour {

    public GameObject medal;

    private UISprite uiSprite;

    private const int BRONZE_MEDAL_SCORE = 10;
    private const int SILVER_MEDAL_SCORE = 50;
    private const int GOLD_MEDAL_SCORE = 100;

    private const string SPRITE_NAME_BRONZE = "MedalBronze";
    private const string SPRITE_NAME_SILVER = "MedalSilver";
    private const string SPRITE_NAME_GOLD = "MedalGold";
    
    private void Start()
    {
        uiSprite = medal.GetComponent<UISprite>();
        isVisibleFalse();
    }

    public void isVisibleFalse()
    {
        medal.SetActive(false);
    }


    /// <summary>
    /// Scores below 10 hide the medal, 10 to 49 show bronze, 50 to 99 show silver and 100 or more
    /// show gold. Example: a score of 50 gives silver.
    /// </summary>
    public void OnMedal(int score)
    {
        if (score < BRONZE_MEDAL_SCORE)
        {
            medal.SetActive(false);
        }
        // 동메달 표시
        else if (score >= BRONZE_MEDAL_SCORE && score < SILVER_MEDAL_SCORE)
        {
            medal.SetActive(true);
            uiSprite.spriteName = SPRITE_NAME_BRONZE;
        }
        // 은메달 표시
        else if (score >= SILVER_MEDAL_SCORE && score < GOLD_MEDAL_SCORE)
        {
            medal.SetActive(true);
            uiSprite.spriteName = SPRITE_NAME_SILVER;
        }
        // 금메달 표시
        else
        {
            medal.SetActive(true);
            uiSprite.spriteName = SPRITE_NAME_GOLD;
        }
    }
}
