/*
 * A UI card that stores a card index, loads its face sprite by a name built from that index, and
 * shows its face or back depending on a face-up flag. It can tween or jump to a position, glow, or
 * be grayed out. setCard also clears the gray tint and redraws the card with its current facing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZBTexasPoker;
using System;

[RequireComponent(typeof(RectTransform))]
public class Card : MonoBehaviour {

    /// <summary>
    /// Static, so one tween duration is shared by every card's setDestination.
    /// </summary>
    public static float DEALTIME = 0.3f;

	public Sprite cardBack;
	public GameObject glow;
	public Image image;
	int card; 
	bool validate;
	bool isFaceUp;
    Sprite cardFace;
    Transform selftrans;
    Vector3 start;
    Vector3 destination;
    float startTime;

    void Awake()
    {
        validate = false;
        selftrans = GetComponent<Transform>();
        destination = selftrans.position;
    }


	void Start () 
	{
        startTime = -1;
    }


	public void setFaceUp()
	{
        isFaceUp = true;
        // Without a loaded face, the image keeps its current sprite, which may still be the back.
        if (cardFace != null) {
            image.sprite = cardFace;
        }
        validate = false;
    }

	public void setFaceDown()
	{
        isFaceUp = false;
        image.sprite = cardBack;
        validate = false;
    }

	public bool getFaceUp()
	{
        return isFaceUp;
    }

    public static string getCardNameFromIndex(int card)
    {
        // The index splits into a group number, index/13 + 1, and a value, index%13 + 1, with
        // values 10 to 13 written as a to d. For example, 22 gives group 2 and value 10, so the
        // name is "2a".
        int type = (card / 13) + 1;
        int value = (card % 13) + 1;
        string valueStr = (value).ToString();
        if (value == 10) {
            valueStr = "a";
        }
        else if (value == 11) {
            valueStr = "b";
        }
        else if (value == 12) {
            valueStr = "c";
        }
        else if (value == 13) {
            valueStr = "d";
        }
        return String.Format("{0}{1}", type.ToString(), valueStr);
    }

    public void setCard(int card)
	{
		this.card = card;
        cardFace = ZBTexasPokeGame.loadSpriteFromPrefab(getCardNameFromIndex(card));
        if (cardFace == null) {
            print("Load Card Failed:" + gameObject.name + ":" +card);
        }
        validate = false;
        updateImageSprite();
        setGray(false);
	}

    void updateImageSprite()
    {
        if (isFaceUp) {
            if (cardFace != null) {
                image.sprite = cardFace;
            }
        } else {
            image.sprite = cardBack;
        }
    }

	public int getCard()
	{
        return card;
    }

	public void setDestination(Vector3 destination)
	{
		this.destination = destination;
        // Tweens to the new destination over DEALTIME seconds; jumpTo sets the position at once
        // instead.
        selftrans.DOMove(destination, DEALTIME);
	}


	public void jumpTo(Vector3 destination)
	{
		this.destination = destination;
        if (selftrans) {
            selftrans.position = destination;
        }
    }

	public void setGlow(bool on)
	{
		if (glow != null) 
		{
			if (on)
				glow.SetActive (true);
			else 
				glow.SetActive (false);
		}
	}

    public void setGray(bool on)
    {
        if (image != null) {
            if (on)
            {
                image.color = Color.gray;
            }
            else
            {
                image.color = Color.white;
            }
        }
    }


}
