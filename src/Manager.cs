/*
 * Base for managers, adding Base and IManager with empty Start and Update.
 */
using UnityEngine;

public class Manager : Base, IManager
{


    void Start()
    {

    }


    void Update()
    {

    }

}
