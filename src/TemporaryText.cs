/*
 * Holds two inspector lists, of names and of ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TemporaryText : MonoBehaviour {

    public List<string> strName;
    public List<int> intId;

}
