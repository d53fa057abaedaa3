/*
 * Spins a menu bird 3.5 degrees about Z each frame and swaps its texture to match the chosen skin.
 */
using UnityEngine;

public class UIBird : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Rotate(new Vector3(0, 0, 3.5f));
	}
	
	/// <summary>
	/// Blue, orange and purple get their own textures. Any other value loads Bird_1.
	/// </summary>
	public void ChangeSkin( int skin )
	{
		if ( skin == eBirdSkin.BIRD_BLUE )
		{
			renderer.material.mainTexture = Resources.Load("Sprite/Bird_2") as Texture;
		}
		else if ( skin == eBirdSkin.BIRD_ORANGE )
		{
			renderer.material.mainTexture = Resources.Load("Sprite/Bird_3") as Texture;
		}
		else if ( skin == eBirdSkin.BIRD_PURPLE )
		{
			renderer.material.mainTexture = Resources.Load("Sprite/Bird_4") as Texture;
		}
		else
		{
			renderer.material.mainTexture = Resources.Load("Sprite/Bird_1") as Texture;
		}
	}
}
