/*
 * Runs an alarm. An "OnAlerting" notification whose name list holds this object's name switches on
 * the rotating light and starts a countdown of duration seconds. While it runs, the point light
 * pulses between intensity 0 and 2, and at each turnaround every monster within rangeR is sent to
 * the sender's ground position. The alarm sound plays on every notification, whether or not the
 * name matches.
 */
using LuaFramework;
using PRIRORIO.Battle;
using System.Collections;
using System.Collections.Generic;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

public class Alertor : MonoBehaviour
{
    public AudioSource audioSource;
    public GameObject rotateLightObj;
    public Light pointLight;
    public float rangeR = 10;
    public float duration = 10;
    public float deltaIntensity = 0.04f;
    /// <summary>
    /// Signed per-frame step: Update sets it to +deltaIntensity at the 0 bound and to
    /// -deltaIntensity at the 2 bound.
    /// </summary>
    private float tempDeltaIntensity =0.04f;

    private float sqrRangeR;
    private float leftTime;
    private Vector3 checkPos;

    void Start()
    {
        tempDeltaIntensity = deltaIntensity;
        sqrRangeR = rangeR * rangeR;
        this.AddObserver(OnAlerting, "OnAlerting");
        audioSource = transform.GetOrAddComponent<AudioSource>();
        audioSource.spatialBlend = 1;
    }

    void Update()
    {
        if (leftTime > 0)
        {
            leftTime -= Time.deltaTime;
            // Intensity moves back and forth between 0 and 2. With the default step of 0.04 each
            // sweep takes 50 frames, and teammates are called at each bound.
            if (0 >= pointLight.intensity)
            {
                CallTeammates();
                tempDeltaIntensity = deltaIntensity;
            }
            else if (2 <= pointLight.intensity)
            {
                CallTeammates();
                tempDeltaIntensity = -deltaIntensity;
            }
            pointLight.intensity += tempDeltaIntensity;
        } else
        {
            StopAlerting();
        }
    }

    /// <summary>
    /// 呼叫附近的士兵
    /// </summary>
    private void CallTeammates()
    {
        foreach (var item in MonsterView.monsterViews)
        {
            Vector3 distanceVec = item.transform.position - transform.position;
            // Squared distances avoid a square root. With rangeR 10, a monster 9 units away (81 <
            // 100) is called and one at 10 is not.
            if (distanceVec.sqrMagnitude < sqrRangeR)
            {
                MonsterView monsterView = item;
                StartCoroutine(monsterView.SetNoisePosDirectly(checkPos.Ground()));
            }
        }
        
    }

    private void OnAlerting(object sender, object args)
    {
        // args must be a List<string> of object names. Anything else becomes null here and the
        // foreach throws.
        List<string> targetName = (args as List<string>);
        BattleGroundView.soundMgr.Play3DSound("Sounds/s_alarm", audioSource);
        foreach (var item in targetName)
        {
            if (name == item)
            {
                rotateLightObj.SetActive(true);
                GameObject temp = sender as GameObject;
                // sender must be a GameObject. Its position, not the alarm's, is where called
                // monsters are sent.
                checkPos = temp.transform.position;
                leftTime = duration;
                break;
            }
        }
    }

    public void StopAlerting()
    {
        audioSource.Stop();
        leftTime = 0;
        rotateLightObj.SetActive(false);
        pointLight.intensity = 0;
    }

    protected IEnumerator FlashLight()
    {
        pointLight.intensity = 2;
        CallTeammates();
        yield return new WaitForSeconds(0.2f);
        pointLight.intensity = 0;
        yield return new WaitForSeconds(0.2f);
        if (leftTime > 0)
            StartCoroutine(FlashLight());
    }

    private void OnDestroy()
    {
        this.RemoveObserver(OnAlerting, "OnAlerting");
    }
}
