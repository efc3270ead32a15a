using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The project's tweens, run by a hidden object on the frame loop. A tween advances on scaled
/// time, or on unscaled time when it ignores the time scale, so it keeps going while the game is
/// paused. It starts from its first value at once; at the end it sets the final value and then
/// calls back. A tween whose object was destroyed is dropped without its callback. Values ease
/// out (quadratic), as DOTween does by default.
/// </summary>
public static class TweenController
{
    private const float ScatterMinDistance = 1f;
    private const float ScatterMaxDistance = 2f;
    private const TweenDuration ScatterDuration = TweenDuration.Very_Short;

    private static TweenRunner runner;

    public static void KillTweens(Transform target)
    {
        if (ReferenceEquals(target, null) || runner == null)
        {
            return;
        }

        // No callbacks: a killed tween just stops where it is.
        foreach (Tween tween in runner.tweens)
        {
            if (ReferenceEquals(tween.target, target))
            {
                tween.killed = true;
            }
        }
        runner.tweens.RemoveAll(tween => tween.killed);
    }

    /// <summary>
    /// Uniform scale from one value to another.
    /// </summary>
    public static void Scale(Transform t, float from, float to, TweenDuration duration, bool ignoreTimeScale = true, TweenCallback callback = null)
    {
        Play(t, GetSeconds(duration), ignoreTimeScale, progress =>
        {
            float value = Mathf.Lerp(from, to, EaseOut(progress));
            t.localScale = new Vector3(value, value, value);
        }, callback);
    }

    /// <summary>
    /// The same scale, with defaults for the UI: half a second, and running while paused.
    /// </summary>
    public static void ScaleV3(Transform t, float from, float to, TweenDuration duration = TweenDuration.Very_Short, bool ignoreTimeScale = true, TweenCallback callback = null)
    {
        Scale(t, from, to, duration, ignoreTimeScale, callback);
    }

    /// <summary>
    /// Swells the scale by punch and brings it back to where it was.
    /// </summary>
    public static void PunchScale(Transform t, float punch, TweenDuration duration, bool ignoreTimeScale = true)
    {
        Vector3 original = t.localScale;
        Play(t, GetSeconds(duration), ignoreTimeScale, progress =>
        {
            t.localScale = progress >= 1 ? original : original + Vector3.one * (punch * Mathf.Sin(progress * Mathf.PI));
        }, null);
    }

    public static void LocalMove(Transform t, Vector3 localPosition, TweenDuration duration, bool ignoreTimeScale = false, TweenCallback callback = null)
    {
        MoveLocal(t, localPosition, GetSeconds(duration), ignoreTimeScale, callback);
    }

    public static void LocalMove(Transform t, Vector3 localPosition, float seconds, TweenCallback callback)
    {
        MoveLocal(t, localPosition, seconds, false, callback);
    }

    /// <summary>
    /// Moves the anchored position to the one the destination has when the move starts.
    /// </summary>
    public static void LocalRectMove(RectTransform t, RectTransform destination, TweenDuration duration, bool ignoreTimeScale, TweenCallback callback)
    {
        Vector2 from = t.anchoredPosition;
        Vector2 to = destination.anchoredPosition;
        Play(t, GetSeconds(duration), ignoreTimeScale, progress => t.anchoredPosition = Vector2.Lerp(from, to, EaseOut(progress)), callback);
    }

    public static void DOFloat(float from, float to, TweenDuration duration, Action<float> onUpdate, bool ignoreTimeScale = true, TweenCallback callback = null)
    {
        Play(null, GetSeconds(duration), ignoreTimeScale, progress => onUpdate(Mathf.Lerp(from, to, EaseOut(progress))), callback);
    }

    public static void DOColor(SpriteRenderer spriteRenderer, Color color, TweenDuration duration, bool ignoreTimeScale, TweenCallback callback)
    {
        Color from = spriteRenderer.color;
        Play(spriteRenderer, GetSeconds(duration), ignoreTimeScale, progress => spriteRenderer.color = Color.Lerp(from, color, EaseOut(progress)), callback);
    }

    public static void DOCameraColor(Camera camera, Color color, float seconds, bool ignoreTimeScale, TweenCallback callback)
    {
        Color from = camera.backgroundColor;
        Play(camera, seconds, ignoreTimeScale, progress => camera.backgroundColor = Color.Lerp(from, color, EaseOut(progress)), callback);
    }

    public static void DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
    {
        Play(null, delay, ignoreTimeScale, null, callback);
    }

    /// <summary>
    /// Used by the game-over screen, which runs with time stopped, so by default it ignores the
    /// time scale.
    /// </summary>
    public static void DelayedCall(TweenDuration delay, TweenCallback callback, bool ignoreTimeScale = true)
    {
        Play(null, GetSeconds(delay), ignoreTimeScale, null, callback);
    }

    /// <summary>
    /// Shakes the scale around originalScale, fading out, and leaves it at originalScale. The
    /// strength and the swings per second come from TweenDataStore.
    /// </summary>
    public static void Shake(Transform t, Vector3 originalScale, float seconds, bool ignoreTime = false)
    {
        float strength = TweenDataStore.GetShakeStrength();
        int vibration = TweenDataStore.GetShakeVibration();
        Play(t, seconds, ignoreTime, progress =>
        {
            if (progress >= 1)
            {
                t.localScale = originalScale;
                return;
            }

            float phase = 2f * Mathf.PI * vibration * seconds * progress;
            t.localScale = originalScale + new Vector3(Mathf.Sin(phase), Mathf.Cos(phase)) * (strength * (1 - progress));
        }, null);
    }

    /// <summary>
    /// Puts the item at from and flings it to a random point 1 to 2 units away; onDone gets it
    /// once it lands.
    /// </summary>
    public static void ScatterItem(Vector3 from, Transform item, Action<Transform> onDone = null)
    {
        Scatter(from, item, onDone, false);
    }

    /// <summary>
    /// Takes count objects of the type from the pool and scatters each from the same point. They
    /// are returned at once; onDone is called for each as it lands.
    /// </summary>
    public static List<Transform> ScatterItems(Vector3 from, int count, PrefabTypes type, Action<Transform> onDone = null, bool ignoreTimeScale = false)
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            GameObject item = MasterPool.GetPos(type, from);
            if (item == null)
            {
                // The pool has already reported the missing prefab.
                break;
            }

            Scatter(from, item.transform, onDone, ignoreTimeScale);
            items.Add(item.transform);
        }
        return items;
    }

    private static void MoveLocal(Transform t, Vector3 localPosition, float seconds, bool ignoreTimeScale, TweenCallback callback)
    {
        Vector3 from = t.localPosition;
        Play(t, seconds, ignoreTimeScale, progress => t.localPosition = Vector3.Lerp(from, localPosition, EaseOut(progress)), callback);
    }

    private static void Scatter(Vector3 from, Transform item, Action<Transform> onDone, bool ignoreTimeScale)
    {
        float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
        float distance = UnityEngine.Random.Range(ScatterMinDistance, ScatterMaxDistance);
        Vector3 to = from + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;

        item.position = from;
        Play(item, GetSeconds(ScatterDuration), ignoreTimeScale, progress => item.position = Vector3.Lerp(from, to, EaseOut(progress)),
            onDone == null ? null : (TweenCallback)(() => onDone(item)));
    }

    /// <summary>
    /// target is what the tween changes: KillTweens finds it by it, and its destruction drops the
    /// tween. Plain values and delays have none.
    /// </summary>
    private static void Play(UnityEngine.Object target, float seconds, bool ignoreTimeScale, Action<float> step, TweenCallback callback)
    {
        if (runner == null)
        {
            // Made on first use and again if it was destroyed; its tweens went with it.
            GameObject runnerObject = new GameObject();
            runnerObject.name = "TweenController";
            UnityEngine.Object.DontDestroyOnLoad(runnerObject);
            runner = runnerObject.AddComponent<TweenRunner>();
        }

        Tween tween = new Tween
        {
            target = target,
            hasTarget = !ReferenceEquals(target, null),
            duration = seconds,
            ignoreTimeScale = ignoreTimeScale,
            step = step,
            callback = callback
        };
        step?.Invoke(0);
        runner.tweens.Add(tween);
    }

    private static float GetSeconds(TweenDuration duration)
    {
        return TweenDataStore.GetTweenDuration(duration);
    }

    private static float EaseOut(float progress)
    {
        return 1 - (1 - progress) * (1 - progress);
    }

    private class Tween
    {
        public UnityEngine.Object target;
        public bool hasTarget;
        public float duration;
        public float elapsed;
        public bool ignoreTimeScale;
        // Gets the progress, 0 to 1.
        public Action<float> step;
        public TweenCallback callback;
        public bool killed;
    }

    private class TweenRunner : MonoBehaviour
    {
        public readonly List<Tween> tweens = new List<Tween>();

        private void Update()
        {
            // A copy, since callbacks start and kill tweens; a tween started by a callback moves
            // from the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }

                if (tween.hasTarget && tween.target == null)
                {
                    Drop(tween);
                    continue;
                }

                tween.elapsed += tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                bool isDone = tween.elapsed >= tween.duration;

                try
                {
                    tween.step?.Invoke(isDone ? 1 : tween.elapsed / tween.duration);
                    if (isDone)
                    {
                        Drop(tween);
                        tween.callback?.Invoke();
                    }
                }
                catch (Exception exception)
                {
                    // As DOTween's safe mode does: the failing tween is reported and dropped, the
                    // others go on.
                    Drop(tween);
                    Debug.LogError(exception);
                }
            }
        }

        private void Drop(Tween tween)
        {
            tween.killed = true;
            tweens.Remove(tween);
        }
    }
}
