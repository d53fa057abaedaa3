using UnityEngine;

/// <summary>
/// NewImage
/// 최고점수 갱신 판단 여부
/// </summary>
public class NewImage : MonoBehaviour
{
    public UISprite sprite;
    public void SetVisible(bool visible)
    {
        // The position is reset every time, whether the sprite is being shown or hidden.
        sprite.transform.localPosition = new Vector3(65.0f, 17.0f, -1.0f);
        sprite.gameObject.SetActive(visible);
    }
}
