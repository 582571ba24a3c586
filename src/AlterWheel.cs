/*
 * Tweens a Wheel's degree up or down by one step with DOTween and reports each slide's start and
 * end to Lua. MoveStart must run first, since every slide reads the static wheel and stepDegree it
 * sets. The shared moveEnd flag drops any slide request while a tween is running. The Forbid
 * variants bounce half a step out and back, so the degree ends where it started.
 */
using UnityEngine;
using DG.Tweening;

public static class AlterWheel{

    public static Wheel wheel;

    public static float stepDegree;

    static float value;

    /// <summary>
    /// Only SetMoveEnd sets this back to true, after the last tween of a slide finishes.
    /// </summary>
    static bool moveEnd = true;

    static void SetMoveEnd()
    {
        moveEnd = true;

        ForLuaHelper.SendMsgToLua("HeroSlideEnd", wheel.atImage);
    }

    public static void MoveStart(Wheel atWheel)
    {
        wheel = atWheel;

        stepDegree = wheel.stepDegree;

        wheel.RefreshChildren();
    }

    public static void UpdadeRefreshChildren()
    {
        wheel.UpdadeRefreshChildren();
    }

    public static void UpwardSlide(float moveTime)
    {
        if (moveEnd)
        {
            moveEnd = false;

            ForLuaHelper.SendMsgToLua("HeroSlideStart", wheel.atImage);

            // The getter returns this saved start value, and the tween writes only wheel.degree;
            // with degree 90 and stepDegree 30 the wheel ends at 120.
            value = wheel.degree;

            DOTween.To(() => value, x => wheel.degree = x, value + stepDegree, moveTime).OnComplete(SetMoveEnd);
        }
    }

    public static void DownSlide(float moveTime)
    {
        if (moveEnd)
        {
            moveEnd = false;

            ForLuaHelper.SendMsgToLua("HeroSlideStart", wheel.atImage);

            value = wheel.degree;

            DOTween.To(() => value, x => wheel.degree = x, value - stepDegree, moveTime).OnComplete(SetMoveEnd);
        }
    }

    public static void DownForbid(float moveTime)
    {
        if (moveEnd)
        {
            moveEnd = false;

            ForLuaHelper.SendMsgToLua("HeroSlideStart", wheel.atImage);

            value = wheel.degree;

            // The wheel goes half a step down, then Up brings it back (90 to 75 to 90 for a step
            // of 30); moveEnd stays false through both tweens.
            DOTween.To(() => value, x => wheel.degree = x, value - stepDegree / 2f, moveTime).OnComplete(() =>
            {
                Up(moveTime);
            });
        }
    }

    public static void UpForbid(float moveTime)
    {
        if (moveEnd)
        {
            moveEnd = false;

            ForLuaHelper.SendMsgToLua("HeroSlideStart", wheel.atImage);

            value = wheel.degree;

            DOTween.To(() => value, x => wheel.degree = x, value + stepDegree / 2f, moveTime).OnComplete(() =>
            {
                Down(moveTime);
            });
        }
    }

    /// <summary>
    /// Re-reads the current degree as its start, rather than reusing the first tween's value.
    /// </summary>
    static void Up(float moveTime)
    {
        value = wheel.degree;

        DOTween.To(() => value, x => wheel.degree = x, value + stepDegree / 2f, moveTime).OnComplete(SetMoveEnd);
    }

    static void Down(float moveTime)
    {
        value = wheel.degree;

        DOTween.To(() => value, x => wheel.degree = x, value - stepDegree / 2f, moveTime).OnComplete(SetMoveEnd);
    }


}
