/*
 * Timed unit holding an audio name alongside the inherited start time and duration.
 */
using System;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class AudioUnit : BaseUnit
{
  public string audioName;
}
