/*
 * Holds a button's selection flag, index and sprite, and exposes its Image material through a
 * property that fetches the Image itself when Start has not yet run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPerperty : MonoBehaviour {


    public Sprite image;
    public bool isSel;
    public int index;

    public Image img;

    public Material imageMaterial
    {
        get { 

            // Lets the material be read or set before Start, e.g. right after instantiation.
            if (img == null)
            {
                img = GetComponent<Image>();
            }
            return img.material;
           
        }
        set {
            if (img == null)
            {
                img = GetComponent<Image>();
            }
            
            img.material = value;
        }
    }

	// Use this for initialization
	void Start () {

        img = GetComponent<Image>();
        
	}
}
