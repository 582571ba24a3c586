/*
 * Each click of the button sets every object in allObj active or inactive in turn; Start resets
 * isActive to false, so the first click hides them all and the second shows them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextButton : MonoBehaviour
{
    public List<GameObject> allObj;
    public Button button;

    public bool isActive;

    // Start is called before the first frame update
    void Start()
    {
        button.onClick.AddListener(SetAllActive);

        isActive = false;
    }

    public void SetAllActive()
    {
        for (var i = 0; i < allObj.Count; i++)
        {
            allObj[i].SetActive(isActive);
        }

        isActive = !isActive;
    }
}
