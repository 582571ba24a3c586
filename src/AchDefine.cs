/*
 * Holds the string constant "hero" as AchDefine.Hero for use across the code.
 */
using UnityEngine;

public class AchDefine
{
    public const string Hero = "hero";
}
