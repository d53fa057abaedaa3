// Stand-in for the NGUI widgets the game's UI uses (UISprite, UILabel, UIButton): only the members its
// scripts set. There is no renderer; the host reads what they would show.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
