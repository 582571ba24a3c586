/*
 * A Bomb that, once landed, waits 0.5 s, shows its e_huo child if present, then starts Bomb's 0.1
 * s proximity polling.
 */
using UnityEngine;
using System.Collections;
using CoreSystem;
using PRIRORIO.Battle;
using Buffs;
using SyleRel.Extensions;
using SyleRel.Notifications;

class LandMine : Bomb
{
    protected override void OnLand(object send, object msg)
    {
        isLanded = true;
        StartCoroutine(StartWork());
    }

    IEnumerator StartWork()
    {
        yield return new WaitForSeconds(0.5f);
        Transform huo = transform.Find("e_huo");
        if(null != huo)
        {
            huo.gameObject.SetActive(true);            
        }        
        StartCoroutine(Refresh());
    }
}
