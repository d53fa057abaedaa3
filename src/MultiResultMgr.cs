/*
 * Fills in and shows the two-player result panel. setupPlayer sorts the players by descending
 * points, then writes icon, score and name into slots 0 and 1 only; the local player's row gets
 * the stroke highlight and the name "ME", and the title is switched to the win sprite only when
 * that player sorts first, so a loss leaves the title sprite as it was. showOnlyTitle and showAll
 * toggle between a title-only view and the full panel, and hideAll deactivates the whole object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiResultMgr : MonoBehaviour
{
    public UISprite Title;
    public UISprite Back;
    public UISprite Stroke;

    public UILabel   Name_1;
    public UILabel   Name_2;
	
	public UILabel   Score_1;
	public UILabel   Score_2;
	
	public UILabel	 Win_1;
	public UILabel   Win_2;
	
    public UISprite Icon_1;
    public UISprite Icon_2;
    public UISprite Icon_3;
    public UISprite Icon_4;


    /// <summary>
    /// Lobby button
    /// </summary>
    public UIButton lobbyButton;
	
    /// <summary>
    /// Regame button
    /// </summary>
    public UIButton reGameButton;
	
	/// <summary>
	/// menu button.
	/// </summary>
	public UIButton menuButton;

    /// <summary>
    /// Exit button
    /// </summary>
    public UIButton exitButton;

    // Use this for initialization
    void Start()
    {
        // The lobby button is shown by showAll but stays unclickable, since showAll activates its
        // object without touching isEnabled.
        lobbyButton.isEnabled = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void showOnlyTitle()
    {
        // Alone, the title sits higher (y 350) than in the full panel (y 250 in showAll).
        Title.transform.localPosition = new Vector3(0.0f, 350.0f, 0.0f);        
        gameObject.SetActive(true);
                
        Title.gameObject.SetActive(true);
        Back.gameObject.SetActive(false);
        Stroke.gameObject.SetActive(false);

        Name_1.gameObject.SetActive(false);
        Name_2.gameObject.SetActive(false);

        Score_1.gameObject.SetActive(false);
        Score_2.gameObject.SetActive(false);

		// Neither show method touches Win_1 or Win_2, so those labels keep whatever active state
		// they already have.
		Icon_1.gameObject.SetActive(false);
		Icon_2.gameObject.SetActive(false);
        Icon_3.gameObject.SetActive(false);
        Icon_4.gameObject.SetActive(false);

        lobbyButton.gameObject.SetActive(false);
        reGameButton.gameObject.SetActive(false);
        menuButton.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(false);
    }

    public void showAll()
    {
		Title.transform.localPosition = new Vector3(0.0f, 250.0f, 0.0f);   
        gameObject.SetActive(true);

        Title.gameObject.SetActive(true);
        Back.gameObject.SetActive(true);
        Stroke.gameObject.SetActive(true);

        Name_1.gameObject.SetActive(true);
        Name_2.gameObject.SetActive(true);

        Score_1.gameObject.SetActive(true);
        Score_2.gameObject.SetActive(true);

        // Only the first two icons appear, matching the two slots setupPlayer fills.
        Icon_1.gameObject.SetActive(true);
        Icon_2.gameObject.SetActive(true);
        Icon_3.gameObject.SetActive(false);
        Icon_4.gameObject.SetActive(false);

        lobbyButton.gameObject.SetActive(true);
        reGameButton.gameObject.SetActive(true);
		menuButton.gameObject.SetActive(true);
        exitButton.gameObject.SetActive(true);
    }

    public void hideAll()
    {
        gameObject.SetActive(false);
    }

    public void setTitle(bool win)
    {
        if(win)
        {
            Title.spriteName = "win";
        }
        else
        {
            Title.spriteName = "lose";
        }
    }

    /// <summary>
    /// Maps a bird skin to a sprite name (orange uses "yellow"; any unknown skin falls back to
    /// "red"), then writes it to the slot's icon; an index outside 0 to 3 writes to Icon_1.
    /// </summary>
    public void setIcon(int index, int skin)
    {
        string name = "red";
		if (skin == eBirdSkin.BIRD_RED) {
			name = "red";
		} else if (skin == eBirdSkin.BIRD_BLUE) {
			name = "blue";
		} else if (skin == eBirdSkin.BIRD_ORANGE) {
			name = "yellow";
		} else if (skin == eBirdSkin.BIRD_PURPLE) {
			name = "purple";
		} else {
			name = "red";
		}
		
        if (index == 0)
        {
            Icon_1.spriteName = name;
        }
        else if (index == 1)
        {
            Icon_2.spriteName = name;
        }
        else if (index == 2)
        {
            Icon_3.spriteName = name;
        }
        else if (index == 3)
        {
            Icon_4.spriteName = name;
        }
		else
		{
			Icon_1.spriteName = name;
		}
    }

    /// <summary>
    /// Only slots 0 and 1 have name labels, so indexes 2 and 3 do nothing and any other index
    /// writes to slot 0; setScore and setWin follow the same rule.
    /// </summary>
    public void setName(int index, string name)
    {
        if (index == 0)
        {
            Name_1.text = name;
        }
        else if (index == 1)
        {
            Name_2.text = name;
        }
        else if (index == 2)
        {

        }
        else if (index == 3)
        {

        }
		else
		{
			Name_1.text = name;
		}
    }

    public void setScore(int index, int score)
    {
        if (index == 0)
        {
            Score_1.text = score.ToString();
        }
        else if (index == 1)
        {
            Score_2.text = score.ToString();
        }
        else if (index == 2)
        {

        }
        else if (index == 3)
        {

        }
		else
		{
			Score_1.text = score.ToString();
		}
    }

	public void setWin(int index, int win)
	{
		if (index == 0)
		{
			Win_1.text = win.ToString();
		}
		else if (index == 1)
		{
			Win_2.text = win.ToString();
		}
		else if (index == 2)
		{

		}
		else if (index == 3)
		{

		}
		else
		{
			Win_1.text = win.ToString();
		}
	}
	
    /// <summary>
    /// Moves the highlight stroke to a row, stepping down 70 units per slot: 130, 60, -10, -80. Any
    /// other index uses the first row.
    /// </summary>
    public void setPosStroke(int index)
    {
        float y = 0;
        if(index == 0)
        {
            y = 130;
        }
        else if(index == 1)
        {
            y = 60;
        }
        else if (index == 2)
        {
            y = -10;
        }
        else if (index == 3)
        {
            y = -80;
        }        
		else
		{
			y = 130;
		}
        Stroke.transform.localPosition = new Vector3(9.5f, y, -1);
    }

    /// <summary>
    /// Sorts the caller's list in place, so its order changes. Only the first two entries are
    /// shown; an empty list changes nothing. Example: the local player on 5 points and the other on
    /// 5 gives the other first, the local player in slot 1 with the stroke at y 60, and no win
    /// title.
    /// </summary>
    public void setupPlayer(List<PlayerGameInfo> infoList)
    {
        int count = infoList.Count;
        // On equal scores the local player comes second, so a tie keeps the race's title.
        infoList.Sort(Compare);

        for (int i = 0; i < count; i++)
        {
            if (i <= 1)
            {
                // The local player shows their own chosen skin; everyone else shows the shared
                // skin for other players.
                this.setIcon(i, infoList[i].isMe ? Constants.multiBirdSkin : Constants.multiOtherBirdSkin);
                this.setScore(i, infoList[i].point);

                if (infoList[i].isMe)
                {
                    this.setPosStroke(i);
                    this.setName(i, "ME");
                    if (i == 0)
                    {
                        // The win title is set only when the local player sorts first.
                        this.setTitle(true);
                    }
                }
                else
                {
                    this.setName(i, infoList[i].name);
                }
            }
        }
    }

    /// <summary>
    /// Sorts by descending score: a higher point value gets a negative result, so it comes first.
    /// On equal points the local player goes after the other.
    /// </summary>
    public int Compare(PlayerGameInfo x, PlayerGameInfo y)
    {
        if (x.point > y.point)
        {
            return -1;
        }
        if (x.point < y.point)
        {
            return 1;
        }
        if (x.isMe != y.isMe)
        {
            return x.isMe ? 1 : -1;
        }

        // Same points and the same isMe value count as equal.
        return 0;
    }
}
