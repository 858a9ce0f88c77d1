/*
 * Lets Lua animate UI elements. Each method starts a LeanTween value tween on the element's
 * object, and every step of the tween writes its value into one property. Tween does this for the
 * vector properties. Vector2 arguments widen to Vector3 with z set to 0 and narrow back when the
 * value is assigned. The two alpha methods tween a float and keep the colour's RGB. When a tween
 * ends, CallEnd has GlobalMain.main call the named Lua function.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI tweens for Lua: each moves one property from `from` to `to` over `time` seconds and then
/// calls the Lua function `name` (none when it is empty).
/// </summary>
public class LeanTweenUIInterface : MonoBehaviour
{
    public static void Rotation(RectTransform rectTransform, float time, Vector3 from, Vector3 to, string name)
    {
        // Linear and component by component: from 0 to 350 on z turns through 350 degrees, not
        // back by 10.
        Tween(rectTransform.gameObject, time, from, to, name, LeanTweenType.linear, v => rectTransform.localEulerAngles = v);
    }

    public static void AnchoredPosition(RectTransform rect, float time, Vector2 from, Vector2 to, string name, LeanTweenType easeType)
    {
        Tween(rect.gameObject, time, from, to, name, easeType, v => rect.anchoredPosition = v);
    }

    public static void AnchorMax(RectTransform rect, float time, Vector2 from, Vector2 to, string name)
    {
        Tween(rect.gameObject, time, from, to, name, LeanTweenType.linear, v => rect.anchorMax = v);
    }

    public static void AnchorMin(RectTransform rect, float time, Vector2 from, Vector2 to, string name)
    {
        Tween(rect.gameObject, time, from, to, name, LeanTweenType.linear, v => rect.anchorMin = v);
    }

    public static void Scale(RectTransform rect, float time, Vector3 from, Vector3 to, string name)
    {
        Tween(rect.gameObject, time, from, to, name, LeanTweenType.linear, v => rect.localScale = v);
    }

    public static void Pivot(RectTransform rect, float time, Vector2 from, Vector2 to, string name)
    {
        Tween(rect.gameObject, time, from, to, name, LeanTweenType.linear, v => rect.pivot = v);
    }

    public static void SizeDelta(RectTransform rect, float time, Vector2 from, Vector2 to, string name)
    {
        Tween(rect.gameObject, time, from, to, name, LeanTweenType.linear, v => rect.sizeDelta = v);
    }

    public static void ImageColorAlpha(Image img, float time, float from, float to, string name)
    {
        // The colour is read again at each step, so an RGB change made during the tween is kept.
        LeanTween.value(img.gameObject, a => { Color c = img.color; c.a = a; img.color = c; }, from, to, time)
            .setOnComplete(() => CallEnd(name));
    }

    public static void TextColorAlpha(Text txt, float time, float from, float to, string name)
    {
        LeanTween.value(txt.gameObject, a => { Color c = txt.color; c.a = a; txt.color = c; }, from, to, time)
            .setOnComplete(() => CallEnd(name));
    }

    /// <summary>Stops every tween of the object where it is; their end functions do not run.</summary>
    public static void LeanTweenCancel(GameObject gameObject)
    {
        LeanTween.cancel(gameObject);
    }

    private static void Tween(GameObject obj, float time, Vector3 from, Vector3 to, string name, LeanTweenType easeType, Action<Vector3> set)
    {
        LeanTween.value(obj, set, from, to, time).setEase(easeType).setOnComplete(() => CallEnd(name));
    }

    private static void CallEnd(string name)
    {
        // GlobalMain.main has to exist when the tween ends, since CallEnd calls through it.
        if (!string.IsNullOrEmpty(name))
            GlobalMain.main.CallLuaFun(name);
    }
}
