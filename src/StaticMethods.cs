/*
 * Shared helpers: two coroutines that fade a tk2d sprite's alpha over time, and a layer-mask test.
 * Both fades set one static flag that InFade reports, so callers can wait while a screen fade
 * runs; because the flag is shared, whichever fade finishes first clears it.
 */
using UnityEngine;
using System.Collections;

public class StaticMethods
{
    static bool b_inFade = false;

    public static bool InFade()
    {
        return b_inFade;
    }

    /// <summary>
    /// Lowers the alpha from aInitialAlpha to aTargetAlpha, then hides the sprite so it no longer
    /// covers the scene; the sprite's colour channels are kept and only the alpha changes.
    /// </summary>
    public static IEnumerator QuickFadeOutScreen(tk2dSprite aFadeSprite, float aDuration = .6f, float aInitialAlpha = 1, float aTargetAlpha = 0)
    {
        aFadeSprite.gameObject.SetActive(true);

        b_inFade = true;

        // Alpha change per second: the defaults, 1 down to 0, take about 0.6 s.
        float fadeFactor = 1 / aDuration;

        float alpha = aInitialAlpha;

        aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, alpha);

        while (alpha > aTargetAlpha)
        {
            aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, alpha);

            alpha -= fadeFactor * Time.deltaTime;

            yield return null;
        }

        // Sets the exact target, since the last step usually passes it.
        aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, aTargetAlpha);

        aFadeSprite.gameObject.SetActive(false);

        b_inFade = false;
    }

    /// <summary>
    /// Mirror of the fade-out: alpha rises to aTargetAlpha and the sprite stays active at the end,
    /// so the screen is left covered.
    /// </summary>
    public static IEnumerator QuickFadeInScreen(tk2dSprite aFadeSprite, float aDuration = .6f, float aInitialAlpha = 0, float aTargetAlpha = 1f)
    {
        aFadeSprite.gameObject.SetActive(true);

        b_inFade = true;

        float fadeFactor = 1 / aDuration;

        float alpha = aInitialAlpha;

        aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, alpha);

        while (alpha < aTargetAlpha)
        {
            aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, alpha);

            alpha += fadeFactor * Time.deltaTime;

            yield return null;
        }

        aFadeSprite.color = new Color(aFadeSprite.color.r, aFadeSprite.color.g, aFadeSprite.color.b, aTargetAlpha);

        aFadeSprite.gameObject.SetActive(true);

        b_inFade = false;
    }

    /// <summary>
    /// Shifting 1 by the object's layer gives that layer's bit: layer 8 gives 256, and the test
    /// passes only when that bit is set in the mask.
    /// </summary>
    public static bool CheckGameObjectLayer(GameObject obj, LayerMask layerMask)
    {
        int layerAux = 1 << obj.layer;

        if ((layerMask.value & layerAux) > 0)
        {
            return true;
        }
        return false;
    }

}
