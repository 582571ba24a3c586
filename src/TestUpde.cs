/*
 * On key 0 or O, copies the sprite from the first grandchild image of the object named hero4 or
 * hero5 onto the object named atHero_img.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUpde : MonoBehaviour
{
    private CanvasGroup aa;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            // Both objects are looked up by name on every press; if either is missing or lacks the
            // component, the chained calls fail with a null reference.
            Image atHero_img = GameObject.Find("atHero_img").GetComponent<Image>();

            RectTransform h = GameObject.Find("hero4").GetComponent<RectTransform>();
            atHero_img.sprite = h.GetChild(0).GetChild(0).GetComponent<Image>().sprite;
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            Image atHero_img = GameObject.Find("atHero_img").GetComponent<Image>();
            RectTransform h = GameObject.Find("hero5").GetComponent<RectTransform>();
            atHero_img.sprite = h.GetChild(0).GetChild(0).GetComponent<Image>().sprite;
        }
    }
}
