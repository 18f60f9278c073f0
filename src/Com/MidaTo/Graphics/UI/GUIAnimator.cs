/*
 * Drives uGUI graphics, rect transforms, images and text through timed transitions, each written
 * as an IEnumerator that a MonoBehaviour runs as a coroutine. Each animator first puts its target
 * into a starting state. It then loops while a progress value t climbs from 0 toward 1, writing an
 * interpolated alpha, scale, position, fill amount or number each pass and yielding until the end
 * of the frame. After the loop it writes the exact end value, because the last write inside the
 * loop used a t below 1. The methods share no state beyond the objects passed in, so two
 * coroutines running on the same graphic overwrite each other every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Com.MidaTo.Math;

namespace Com.MidaTo.Graphics.UI
{
    /// <summary>
    /// Holds only static iterator methods. Because they are iterators, none of their setup runs
    /// when a method is called; it runs only once the returned enumerator is first advanced,
    /// normally by StartCoroutine.
    /// </summary>
    public static class GUIAnimator
    {
        #region Animators.
        /// <summary>
        /// Sets the position, makes the graphic transparent, then raises alpha to 1 over time
        /// seconds. Example: a time of 0.5 at 60 frames per second adds about 0.033 to t per frame,
        /// so the fade finishes in about 30 frames.
        /// </summary>
        public static IEnumerator FadeIn(MaskableGraphic graph, Vector3 localPosition, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            // Alpha goes to 0 before baseColor is captured, so the fade always begins from
            // transparent and keeps the graphic's RGB.
            graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            Color baseColor = graph.color;

            while(t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 1f, t);
                // Time.deltaTime is scaled time, so while Time.timeScale is 0 the value of t stops
                // growing and the coroutine waits until time resumes. A time of 0 ends the loop
                // after one pass.
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            // Needed because the loop's last write used a t below 1, so without this line alpha
            // could stop short of the target.
            graph.color = MathBang.LerpAlpha(baseColor, 1f, 1f);
        }

        /// <summary>
        /// Same steps as the three-argument FadeIn, but the fade stops at targetAlpha, so a value
        /// such as 0.5 leaves the graphic half transparent.
        /// </summary>
        public static IEnumerator FadeIn(MaskableGraphic graph, Vector3 localPosition, float targetAlpha, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, targetAlpha, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, targetAlpha, 1f);
        }

        /// <summary>
        /// Fades the graphic to alpha 0. A graphic that is already invisible is first made opaque
        /// so there is something to fade. Any partial alpha is kept as the starting point, so a
        /// graphic at 0.4 fades from 0.4.
        /// </summary>
        public static IEnumerator FadeOut(MaskableGraphic graph, Vector3 localPosition, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Grows the graphic from zero to unit scale, ignoring whatever scale it had before. Alpha
        /// is changed only when it is exactly 0, in which case the graphic is made opaque so the
        /// growth can be seen.
        /// </summary>
        public static IEnumerator ScaleIn(Graphic graph, Vector3 localPosition, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = Vector3.zero;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            while (t < 1f)
            {
                graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, 1f);
        }

        /// <summary>
        /// Like the overload above, but grows to targetScale, so non-uniform end sizes are
        /// possible; for example, (2,1,1) stretches the width only.
        /// </summary>
        public static IEnumerator ScaleIn(Graphic graph, Vector3 localPosition, Vector3 targetScale, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = Vector3.zero;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            while (t < 1f)
            {
                graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, 1f);
        }

        /// <summary>
        /// Starts from startScale instead of zero. Because the caller chooses both ends, this
        /// overload can also shrink when startScale is the larger of the two.
        /// </summary>
        public static IEnumerator ScaleIn(Graphic graph, Vector3 localPosition, Vector3 startScale, Vector3 targetScale, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = startScale;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            while (t < 1f)
            {
                graph.rectTransform.localScale = Vector3.Lerp(startScale, targetScale, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localScale = Vector3.Lerp(startScale, targetScale, 1f);
        }

        /// <summary>
        /// Shrinks from unit scale to zero, first resetting any current scale to one. Afterwards
        /// the graphic stays in the hierarchy at zero scale; nothing here hides or destroys it.
        /// </summary>
        public static IEnumerator ScaleOut(Graphic graph, Vector3 localPosition, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = Vector3.one;
            
            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            while (t < 1f)
            {
                graph.rectTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, 1f);
        }

        /// <summary>
        /// Grows from zero to targetScale while raising alpha to 1. Both use the same t, so they
        /// finish on the same frame.
        /// </summary>
        public static IEnumerator ScaleFadeIn(MaskableGraphic graph, Vector3 localPosition, Vector3 targetScale, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = Vector3.zero;

            // Alpha is reset to 0 only when it is exactly 1. A partly transparent graphic, say at
            // 0.3, fades up from 0.3 instead.
            if (graph.color.a == 1f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 1f, t);
                graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 1f, 1f);
            graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, 1f);
        }

        /// <summary>
        /// Same as the overload above, but the fade ends at targetAlpha instead of 1.
        /// </summary>
        public static IEnumerator ScaleFadeIn(MaskableGraphic graph, Vector3 localPosition, Vector3 targetScale, float targetAlpha, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = localPosition;
            graph.rectTransform.localScale = Vector3.zero;

            if (graph.color.a == 1f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, targetAlpha, t);
                graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, targetAlpha, 1f);
            graph.rectTransform.localScale = Vector3.Lerp(Vector3.zero, targetScale, 1f);
        }

        /// <summary>
        /// Fades a shown graphic out immediately, with the same steps as FadeOut. The longer
        /// ShowAndFade overloads add a hold and, with three durations, a fade-in.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Variant of the fade-out that can keep running while Time.timeScale is 0.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float time, bool ignoreTimeScale)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                // The step starts from unscaled time and is multiplied back by the time scale only
                // when ignoreTimeScale is false. Example: an unscaled frame of 0.02, a time of 1
                // and a timeScale of 0.5 give a step of 0.01, or 0.02 when the scale is ignored.
                // At timeScale 0 only the ignoring path advances.
                float step = Time.unscaledDeltaTime / time;
                
                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Holds the graphic visible for opaqueTime seconds, then fades it out over fadeTime.
        /// Passing three floats after position selects the fade-in overload instead, so the number
        /// of arguments decides whether a fade-in happens.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float opaqueTime, float fadeTime)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }
            
            Color baseColor = graph.color;

            // WaitForSeconds counts scaled time, so the hold also stretches or pauses with
            // Time.timeScale. This wait is yielded even when opaqueTime is 0, unlike the later
            // overloads, which skip it.
            yield return new WaitForSeconds(opaqueTime);

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                t += Time.deltaTime / fadeTime;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Adds ignoreTimeScale to the hold-then-fade. The flag governs both the hold and the fade,
        /// so a paused game can still show and clear the graphic.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float opaqueTime, float fadeTime, bool ignoreTimeScale)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            // A hold of 0 or less skips the wait entirely, so the first fade write happens in the
            // same step as the setup.
            if (opaqueTime > 0f)
            {
                if (ignoreTimeScale)
                {
                    // WaitForSecondsRealtime measures unscaled time, which matches the unscaled
                    // step used in the fade below.
                    yield return new WaitForSecondsRealtime(opaqueTime);
                }
                else
                {
                    yield return new WaitForSeconds(opaqueTime);
                }
            }

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                float step = Time.unscaledDeltaTime / fadeTime;

                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Fades in over fadeInTime, holds for opaqueTime in scaled time, then fades out over
        /// fadeOutTime. Example: values of 0.2, 1 and 0.5 give a cycle of about 1.7 seconds, plus
        /// up to a frame of rounding per phase.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float fadeInTime, float opaqueTime, float fadeOutTime)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            // Any visible alpha is forced to 0 so the fade-in always starts from transparent. This
            // is the reverse of the hold-and-fade overloads, which force full opacity.
            if (graph.color.a != 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            }
            
            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 1f, t);
                t += Time.deltaTime / fadeInTime;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 1f, 1f);
            // The colour is captured again after the fade-in, so the fade-out starts from the full
            // alpha just reached rather than from the transparent starting colour.
            baseColor = graph.color;

            if (opaqueTime > 0f)
            {
                yield return new WaitForSeconds(opaqueTime);
            }

            // t must be reset here; otherwise it is already at or above 1 and the fade-out loop
            // would be skipped.
            t = 0f;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                t += Time.deltaTime / fadeOutTime;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Fade-in, hold and fade-out, with all three phases following ignoreTimeScale.
        /// </summary>
        public static IEnumerator ShowAndFade(MaskableGraphic graph, Vector3 position, float fadeInTime, float opaqueTime, float fadeOutTime, bool ignoreTimeScale)
        {
            float t = 0f;
            graph.rectTransform.localPosition = position;

            if (graph.color.a != 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 0f, 1f);
            }
            
            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 1f, t);
                float step = Time.unscaledDeltaTime / fadeInTime;

                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 1f, 1f);
            baseColor = graph.color;

            if (opaqueTime > 0f)
            {
                if (ignoreTimeScale)
                {
                    yield return new WaitForSecondsRealtime(opaqueTime);
                }
                else
                {
                    yield return new WaitForSeconds(opaqueTime);
                }
            }

            t = 0f;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                float step = Time.unscaledDeltaTime / fadeOutTime;

                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
        }

        /// <summary>
        /// Slides the graphic's local position linearly from start to end. The graphic's colour is
        /// left unchanged.
        /// </summary>
        public static IEnumerator Move(MaskableGraphic graph, Vector3 start, Vector3 end, float time)
        {
            float t = 0f;
            graph.rectTransform.localPosition = start;

            while (t < 1f)
            {
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Same slide for a bare RectTransform, for objects that carry no graphic.
        /// </summary>
        public static IEnumerator Move(RectTransform rect, Vector3 start, Vector3 end, float time)
        {
            float t = 0f;
            rect.localPosition = start;

            while(t < 1f)
            {
                rect.localPosition = Vector3.Lerp(start, end, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            rect.localPosition = end;
        }

        /// <summary>
        /// Slides from start to end and fades to alpha 0 on one shared t. The movement and the fade
        /// end on the same frame, and fadeTime sets the duration of both.
        /// </summary>
        public static IEnumerator MoveAndFade(MaskableGraphic graph, Vector3 start, Vector3 end, float fadeTime)
        {
            float t = 0f;
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                t += Time.deltaTime / fadeTime;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Adds the unscaled-time option to the slide-and-fade; the step works as in the
        /// ignoreTimeScale ShowAndFade.
        /// </summary>
        public static IEnumerator MoveAndFade(MaskableGraphic graph, Vector3 start, Vector3 end, float fadeTime, bool ignoreTimeScale)
        {
            float t = 0f;
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                float step = Time.unscaledDeltaTime / fadeTime;
                
                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Waits opaqueTime in scaled time, fully visible, before sliding and fading. The graphic
        /// does not move during the wait.
        /// </summary>
        public static IEnumerator MoveAndFade(MaskableGraphic graph, Vector3 start, Vector3 end, float opaqueTime, float fadeTime)
        {
            float t = 0f;
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            if (opaqueTime > 0f)
            {
                yield return new WaitForSeconds(opaqueTime);
            }

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                t += Time.deltaTime / fadeTime;
                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Combines the hold, slide, fade and ignoreTimeScale. The flag chooses real-time or scaled
        /// waiting for the hold as well as for the step.
        /// </summary>
        public static IEnumerator MoveAndFade(MaskableGraphic graph, Vector3 start, Vector3 end, float opaqueTime, float fadeTime, bool ignoreTimeScale)
        {
            float t = 0f;
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0f)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1f, 1f);
            }

            Color baseColor = graph.color;

            if (opaqueTime > 0f)
            {
                if (ignoreTimeScale)
                {
                    yield return new WaitForSecondsRealtime(opaqueTime);
                }
                else
                {
                    yield return new WaitForSeconds(opaqueTime);
                }
            }

            while (t < 1f)
            {
                graph.color = MathBang.LerpAlpha(baseColor, 0f, t);
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                float step = Time.unscaledDeltaTime / fadeTime;

                if (!ignoreTimeScale)
                {
                    step *= Time.timeScale;
                }

                t += step;

                yield return new WaitForEndOfFrame();
            }

            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Moves the graphic along an eased path, making an invisible graphic opaque first; its
        /// colour is otherwise unchanged.
        /// </summary>
        public static IEnumerator EasingMove(MaskableGraphic graph, Vector3 start, Vector3 end, EasingFunction.Ease ease, float time)
        {
            float t = 0f;
            // The easing function is looked up once before the loop rather than on every frame.
            EasingFunction.Function function = EasingFunction.GetEasingFunction(ease);
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1, 1f);
            }

            while (t < 1f)
            {
                // Each axis is eased separately as function(start, end, t) with the same t, so all
                // three components follow the same curve and timing.
                float x = function(start.x, end.x, t);
                float y = function(start.y, end.y, t);
                float z = function(start.z, end.z, t);
                graph.rectTransform.localPosition = new Vector3(x, y, z);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Eased move for a bare RectTransform. There is no alpha check because there is no
        /// graphic.
        /// </summary>
        public static IEnumerator EasingMove(RectTransform rect, Vector3 start, Vector3 end, EasingFunction.Ease ease, float time)
        {
            float t = 0f;
            EasingFunction.Function function = EasingFunction.GetEasingFunction(ease);
            rect.localPosition = start;

            while (t < 1f)
            {
                float x = function(start.x, end.x, t);
                float y = function(start.y, end.y, t);
                float z = function(start.z, end.z, t);
                rect.localPosition = new Vector3(x, y, z);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            rect.localPosition = end;
        }

        /// <summary>
        /// Moves the graphic linearly while its alpha follows the easing curve toward 0.
        /// </summary>
        public static IEnumerator EasingMoveFade(MaskableGraphic graph, Vector3 start, Vector3 end, EasingFunction.Ease ease, float fadeTime)
        {
            float t = 0f;
            EasingFunction.Function function = EasingFunction.GetEasingFunction(ease);
            graph.rectTransform.localPosition = start;

            if (graph.color.a == 0)
            {
                graph.color = MathBang.LerpAlpha(graph.color, 1, 1f);
            }

            Color baseColor = graph.color;
            Color color = baseColor;

            while (t < 1f)
            {
                // Alpha is the eased value scaled by 0.9 and clamped to 0..1. Example: a base
                // alpha of 1 gives 0.9 on the first frame, so the graphic dims slightly at once.
                // Position meanwhile uses plain Lerp, not the easing.
                color.a = MathBang.Clamp01(function(baseColor.a, 0f, t) * 0.9f);
                graph.color = color;
                graph.rectTransform.localPosition = Vector3.Lerp(start, end, t);
                t += Time.deltaTime / fadeTime;
                yield return new WaitForEndOfFrame();
            }

            // The final write goes to zero alpha through LerpAlpha rather than through the eased
            // value.
            graph.color = MathBang.LerpAlpha(baseColor, 0f, 1f);
            graph.rectTransform.localPosition = end;
        }

        /// <summary>
        /// Animates an Image's fill amount from its value when the coroutine first runs to value.
        /// </summary>
        public static IEnumerator Fill(Image image, float value, float time)
        {
            float t = 0f;
            // Read when the enumerator is first advanced, not when Fill is called, so any change
            // made between the two becomes the starting value.
            float start = image.fillAmount;

            while (t < 1f)
            {
                image.fillAmount = MathBang.Lerp(start, value, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            image.fillAmount = value;
        }

        /// <summary>
        /// Starts from the given current value instead of reading fillAmount, so the first frame
        /// jumps to current if the image showed something else.
        /// </summary>
        public static IEnumerator Fill(Image image, float current, float value, float time)
        {
            float t = 0f;
            float start = current;

            while (t < 1f)
            {
                image.fillAmount = MathBang.Lerp(start, value, t);
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            image.fillAmount = value;
        }

        /// <summary>
        /// Counts the displayed text from 0 up to value, with label in front.
        /// </summary>
        public static IEnumerator Counter(Text text, string label, int value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                // CeilToInt rounds each interpolated number up: an in-between 0.5 shows as 1, and
                // for a negative target -2.5 shows as -2.
                text.text = label + Mathf.CeilToInt(MathBang.Lerp(0, value, t));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            // The exact value is written last because rounding, and a t below 1, mean the loop may
            // never have shown it.
            text.text = label + value;
        }

        /// <summary>
        /// Counts from start to value; a start above value counts down.
        /// </summary>
        public static IEnumerator Counter(Text text, string label, int start, int value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                text.text = label + Mathf.CeilToInt(MathBang.Lerp(start, value, t));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            text.text = label + value;
        }

        /// <summary>
        /// Counts up to a float target from 0. The frames show whole numbers, but the final text
        /// uses the float's own string form.
        /// </summary>
        public static IEnumerator Counter(Text text, string label, float value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                text.text = label + Mathf.CeilToInt(MathBang.Lerp(0f, value, t));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            // Example: a value of 12.5 shows 13 in the late frames, then 12.5 here.
            text.text = label + value;
        }

        /// <summary>
        /// Float counter with a chosen start; it uses the same rounding and final formatting as the
        /// overload above.
        /// </summary>
        public static IEnumerator Counter(Text text, string label, float start, float value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                text.text = label + Mathf.CeilToInt(MathBang.Lerp(start, value, t));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            text.text = label + value;
        }

        /// <summary>
        /// Counts using a composite format string. The rounded number is passed as argument 0, so
        /// {0} in format marks where it appears.
        /// </summary>
        public static IEnumerator CounterFormat(Text text, string format, int start, int value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                text.text = string.Format(format, Mathf.CeilToInt(MathBang.Lerp(start, value, t)));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            text.text = string.Format(format, value);
        }

        /// <summary>
        /// Float version. The frames pass an int to string.Format while the last line passes the
        /// float, so any numeric format specifier in format applies to both types.
        /// </summary>
        public static IEnumerator CounterFormat(Text text, string format, float start, float value, float time)
        {
            float t = 0f;

            while (t < 1f)
            {
                text.text = string.Format(format, Mathf.CeilToInt(MathBang.Lerp(start, value, t)));
                t += Time.deltaTime / time;
                yield return new WaitForEndOfFrame();
            }

            // Example: the format {0:F1} with a value of 3.5 shows frames such as 4.0, then 3.5
            // here.
            text.text = string.Format(format, value);
        }
        #endregion
    }
}
