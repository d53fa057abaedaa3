/*
 * Fills a two-slot room popup with each player's bird icon and name. Players are ordered by point,
 * highest first, and the local player is shown as ME.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RoomPopup : MonoBehaviour
{
	public UILabel Name_1;
	public UILabel Name_2;
	public UISprite Icon_1;
	public UISprite Icon_2;
	public UIButton shopButton;

	void Start ()
	{
        shopButton.isEnabled = false;
	}
	
	void Update ()
	{
	
	}

	public void showAll()
	{
		gameObject.SetActive(true);
	}
	
	public void hideAll()
	{
		gameObject.SetActive(false);	
	}

	/// <summary>
	/// Maps a skin to a sprite name: orange uses the yellow sprite and unknown skins use red. Index
	/// 0 or 1 picks a slot, 2 and 3 are ignored, and any other index writes slot 0.
	/// </summary>
	public void setIcon(int index, int skin)
	{
		string name = "red";
		if ( skin == eBirdSkin.BIRD_RED )
		{
			name = "red";
		}
		else if ( skin == eBirdSkin.BIRD_BLUE )
		{
			name = "blue";
		}
		else if ( skin == eBirdSkin.BIRD_ORANGE )
		{
			name = "yellow";
		}
		else if ( skin == eBirdSkin.BIRD_PURPLE )
		{
			name = "purple";
		}
		else
		{
			name = "red";
		}
		
		switch ( index ) 
		{
			case 0:
			{
				Icon_1.spriteName = name;
			} break;
				
			case 1:
			{
				Icon_2.spriteName = name;
			} break;

			case 2:
			case 3:
				break;
					
			default:
			{
				Icon_1.spriteName = name;
			} break;
		}
				
	}	

	public void setName(int index, string name)
	{
		switch ( index ) 
		{
			case 0:
			{
				Name_1.text = name;
			} break;
				
			case 1:
			{
				Name_2.text = name;
			} break;

			case 2:
			case 3:
				break;

			default:
			{
				Name_1.text = name;
			} break;
		}
	}


	/// <summary>
	/// Sorts the caller's list in place, so its order changes, then fills only the first two
	/// entries.
	/// </summary>
	public void setupPlayer(List<PlayerGameInfo> infoList)
	{
		int i;
		int n = infoList.Count;
		infoList.Sort(Compare);
		for ( i=0; i<n; i++ )
		{
			if ( i > 1 ) break;
			
			if ( infoList[i].isMe == true )
			{
				setIcon(i, Constants.multiBirdSkin);
			}
			else
			{
				setIcon(i, Constants.multiOtherBirdSkin);
			}
			
			if ( infoList[i].isMe == true )
			{
				setName(i, "ME");
			}
			else
			{
				setName(i, infoList[i].name);
			}
		}
	}

	/// <summary>
	/// Higher point sorts first. Ties return 0, and List.Sort is not stable, so players with equal
	/// points can appear in either order.
	/// </summary>
	public int Compare(PlayerGameInfo x, PlayerGameInfo y)
	{
		// descending
		if (x.point > y.point)
			return -1;
		if (x.point < y.point)
			return 1;
		return 0;
	}
}
