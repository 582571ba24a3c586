/*
 * Nudges the assigned Scrollbar's value by 0.1 per key press, up with O and down with P.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestScrollTest : MonoBehaviour
{
    public Scrollbar bar;


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            bar.value += 0.1f;
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            bar.value -= 0.1f;
        }
    }
}
