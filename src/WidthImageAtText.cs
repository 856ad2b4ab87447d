/*
 * Each frame, sizes a label to its preferred text size and stretches a background image to that
 * size plus fixed padding; Start first collapses the background to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidthImageAtText : MonoBehaviour
{
    public Text t;
    public Image bg;
    public float plusWidth;
    public float plusHeigh;

    // Use this for initialization
    void Start()
    {
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        t.GetComponent<RectTransform>().sizeDelta = new Vector2(t.preferredWidth, t.preferredHeight);
        bg.GetComponent<RectTransform>().sizeDelta = new Vector2(t.preferredWidth + plusWidth, t.preferredHeight + plusHeigh);
    }
}
