/*
 * Draws a score as up to four digit sprites, with order_0 holding the ones digit through order_3
 * holding thousands. The whole object shifts right by sizeWidth for each extra digit. A score of
 * -1 marks the display as hidden.
 */
using UnityEngine;

public class ScoreMgr : MonoBehaviour {

	public GameObject order_0;  // 1
	public GameObject order_1;  // 10
	public GameObject order_2;  // 100
	public GameObject order_3;  // 1000
	
	public float BASE_X = 0f;
	public float BASE_Y = 0f;
	public float BASE_Z = -1f;
	
	public string fileFirstName = "Count_";
	public float sizeWidth = 18.5f;
	
	/// <summary>
	/// -1 while hidden; otherwise the last value given to OnScoreUpdate.
	/// </summary>
	int currentScore = -1;
	// Use this for initialization
	
	void Start ()
	{
		isVisibleFalse();
	}
	
	public void isVisibleFalse()
	{
		currentScore = -1;
		order_0.SetActive(false);
		order_1.SetActive(false);
		order_2.SetActive(false);
		order_3.SetActive(false);
	}
	/// <summary>
	/// Digits come from integer division. For example, 472 gives hundreds 4, tens (472-400)/10 = 7
	/// and ones 2, so order_0..order_2 get fileFirstName+2, +7 and +4, and x becomes BASE_X +
	/// 2*18.5 with the default width. The position is reset first so each branch starts from the
	/// base.
	/// </summary>
	public	void OnScoreUpdate(int score)
	{
		transform.localPosition = new Vector3(BASE_X, BASE_Y, BASE_Z);
		currentScore = score;

		if ( currentScore >= 0 && currentScore < 10 )
		{
			order_0.SetActive(true);
			order_1.SetActive(false);
			order_2.SetActive(false);
			order_3.SetActive(false);
			
			order_0.GetComponent<UISprite>().spriteName = fileFirstName + currentScore;
		}
		else if ( currentScore >= 10 && currentScore < 100 )
		{
			order_0.SetActive(true);
			order_1.SetActive(true);
			order_2.SetActive(false);
			order_3.SetActive(false);
			
			int order10 = currentScore / 10;
			int order1 = currentScore - ( order10 * 10 );
			
			order_0.GetComponent<UISprite>().spriteName = fileFirstName + order1;
			order_1.GetComponent<UISprite>().spriteName = fileFirstName + order10;
			transform.localPosition = new Vector3(BASE_X + sizeWidth, BASE_Y, BASE_Z);
		}
		else if ( currentScore >= 100 && currentScore < 1000 )
		{
			order_0.SetActive(true);
			order_1.SetActive(true);
			order_2.SetActive(true);
			order_3.SetActive(false);
			
			int order100 = currentScore / 100;
			int order10 = (currentScore - ( order100 * 100 )) / 10;
			int order1 = currentScore - ( order100 * 100 ) - ( order10 * 10 );
			
			order_0.GetComponent<UISprite>().spriteName = fileFirstName + order1;
			order_1.GetComponent<UISprite>().spriteName = fileFirstName + order10;
			order_2.GetComponent<UISprite>().spriteName = fileFirstName + order100;
			transform.localPosition = new Vector3(BASE_X + sizeWidth * 2.0f, BASE_Y, BASE_Z);
		}
		else if ( currentScore >= 1000 && currentScore < 10000 )
		{
			order_0.SetActive(true);
			order_1.SetActive(true);
			order_2.SetActive(true);
			order_3.SetActive(true);
			
			int order1000 = currentScore / 1000;
			int order100 = (currentScore - ( order1000 * 1000 )) / 100;
			int order10 = (currentScore - ( order1000 * 1000 ) - ( order100 * 100 )) / 10;
			int order1 = currentScore - ( order1000 * 1000 ) - ( order100 * 100 ) - ( order10 * 10 );
			
			order_0.GetComponent<UISprite>().spriteName = fileFirstName + order1;
			order_1.GetComponent<UISprite>().spriteName = fileFirstName + order10;
			order_2.GetComponent<UISprite>().spriteName = fileFirstName + order100;
			order_3.GetComponent<UISprite>().spriteName = fileFirstName + order1000;
			transform.localPosition = new Vector3(BASE_X + sizeWidth * 3.0f, BASE_Y, BASE_Z);
		}
		else
		{
			// Negative scores and scores of 10000 or more both show 9999 at the four-digit offset.
			order_0.SetActive(true);
			order_1.SetActive(true);
			order_2.SetActive(true);
			order_3.SetActive(true);
			order_0.GetComponent<UISprite>().spriteName = fileFirstName + 9;
			order_1.GetComponent<UISprite>().spriteName = fileFirstName + 9;
			order_2.GetComponent<UISprite>().spriteName = fileFirstName + 9;
			order_3.GetComponent<UISprite>().spriteName = fileFirstName + 9;
			transform.localPosition = new Vector3(BASE_X + sizeWidth * 3.0f, BASE_Y, BASE_Z);
		}

	}
	
}
