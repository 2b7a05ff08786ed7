/*
 * Keeps this Image's fill equal to the share of Stars whose colour equals the StageNum text's
 * colour, which Awake captures. The count is redone in Start and every frame, e.g. 2 of 3 matching
 * stars give a fill of about 0.67.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarController : MonoBehaviour {

    public Image[] Stars;
    public Text StageNum;
    private Color GoodColor;
    private Image MyImage;

    // Use this for initialization
    void Awake () {
        GoodColor = StageNum.color;
        MyImage = this.gameObject.GetComponent<Image>();
    }

    void Start()
    {
        int i = 0;
        foreach (Image img in Stars)
        {
            if (img.color == GoodColor)
            {
                i++;
            }
        }
        MyImage.fillAmount = (float)i / Stars.Length;
    }

    // Update is called once per frame
    void Update () {
        int i = 0;
        foreach (Image img in Stars)
        {
            if (img.color == GoodColor)
            {
                i++;
            }
        }
        MyImage.fillAmount = (float)i / Stars.Length;
    }
}
