/*
 * Static helpers that restyle UI buttons, text and outlines, taking colours as integer channels.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ButtonPressed  {

	public static SpriteState spriteState;

	public static Color32 color;

    public static void SetButtonPressed(Button button, Sprite sprite)
    {
        // Only pressedSprite changes; other fields already set on the shared struct also go to
        // this button.
        spriteState.pressedSprite = sprite;

        button.spriteState = spriteState;
    }

    public static void SetTextColor(Text text, int r, int g, int b, int a = 255)
    {
        // Each int is cast to byte, so 256 becomes 0.
        text.color = new Color32((byte)r, (byte)g, (byte)b, (byte)a);
    }

    public static void SetOutLineColor(GameObject obj, int r, int g, int b, int a = 255)
    {
        Outline c = obj.GetComponent<Outline>();

        c.effectColor = new Color32((byte)r, (byte)g, (byte)b, (byte)a);
    }

}
