/*
 * Bridges Spine UI animations to Lua callbacks. Awake hooks the start and complete events of the
 * first child SkeletonGraphic. On completion, an optional delay coroutine runs, then an optional
 * linear fade-out or shrink tween, and only then the Lua end callback. InitFadeOrScale sets up the
 * fade or scale mode before playback. OnEnable and OnDestroy cancel any pending delay or tween so
 * an old end sequence does not finish.
 */
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;
using Spine;
using Spine.Unity;
using DG.Tweening;
using AnimationState = Spine.AnimationState;
using Debug = UnityEngine.Debug;

public class SpineSkeletonGraphicCall : MonoBehaviour
{
    private SkeletonGraphic[] spines;
    private LuaFunction startFun;
    private LuaFunction endFun;
    public SkeletonGraphic usespine;
    private float delayCallBack = 0f;
    private Coroutine _coroutine;
    public string arg0 = string.Empty;

    private bool isFade = false;
    private bool isScale = false;
    private float fadeOrScaleTime = 0f;
    private CanvasGroup canvasGroup;
    private Tween scaleTween;
    private Tween fadeTween;

    void Awake()
    {
        // Only the first SkeletonGraphic's events reach Lua. The others are played by
        // RestartPlayAllAnimation but report nothing.
        spines = this.GetComponentsInChildren<SkeletonGraphic>();
        if (spines.Length != 0)
        {
            usespine = spines[0];
            if (usespine != null)
            {
                if (usespine.AnimationState != null)
                {
                    usespine.AnimationState.Start += StartCallBackToLua;
                    usespine.AnimationState.Complete += this.OnCompleteEvent;
                }
            }
        }
    }

    //fade 控制隐藏 scale控制尺寸大小
    public void InitFadeOrScale(bool isFade, bool isScale, float fadeOrScaleTime)
    {
        // Alpha is reset to 1 and scale to one, so a previous fade or shrink is undone before the
        // next play. The CanvasGroup is added once and reused.
        this.isFade = isFade;
        if (isFade)
        {
            if (canvasGroup == null)
            {
                canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        if (isScale)
        {
            this.transform.localScale = Vector3.one;
        }
        this.isScale = isScale;
        this.fadeOrScaleTime = fadeOrScaleTime;
    }

    public void RestartPlayAllAnimation(string animationName,bool isloop=false)
    {
        if (string.IsNullOrEmpty(animationName))
        {
            animationName = "animation";
        }

        // Every child spine is set on track 0, and an empty name falls back to "animation".
        for (int i = 0; i < spines.Length; i++)
        {
            spines[i].AnimationState.SetAnimation(0,animationName,isloop);
        }
    }

    public void StartCallBack(LuaFunction startFun, string arg0)
    {
        this.startFun = startFun;
        // arg0 is shared by both callbacks, so setting the start callback overwrites the end
        // callback's argument, and the reverse.
        this.arg0 = arg0;
    }

    public void EndCallBack(LuaFunction endFun, string arg0, float delayCallBack)
    {
        this.endFun = endFun;
        this.arg0 = arg0;
        this.delayCallBack = delayCallBack;
    }

    //默认没有延时
    public void EndCallBack(LuaFunction endFun, string arg0)
    {
        this.endFun = endFun;
        this.arg0 = arg0;
        this.delayCallBack = 0f;
    }

    private void OnCompleteEvent(TrackEntry trackEntry)
    {
        if (endFun != null)
        {
            // With no delay, the end sequence starts immediately. Otherwise a running delay is
            // restarted, so only the latest completion proceeds. Spine raises Complete at the end
            // of each loop of a looping animation.
            if (delayCallBack == 0)
            {
                ScaleOrFadeAnimation(trackEntry.Animation.Name);
                return;
            }
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _coroutine = StartCoroutine(DelayEndCallBack(trackEntry.Animation.Name));
        }
    }

    IEnumerator DelayEndCallBack(string animationName)
    {
        yield return new WaitForSeconds(delayCallBack);
        ScaleOrFadeAnimation(animationName);
    }

    private void ScaleOrFadeAnimation(string animationName)
    {
        // Fade takes precedence over scale. Without a CanvasGroup, the fade is skipped and Lua is
        // called immediately.
        if (isFade)
        {
            if (canvasGroup)
            {
                fadeTween = canvasGroup.DOFade(0f, fadeOrScaleTime).OnComplete(() =>
                {
                    EndCallBackToLua(animationName);
                }).SetEase(Ease.Linear).SetAutoKill(true);
                return;
            }
            EndCallBackToLua(animationName);
            return;
        }

        if (isScale)
        {
            // Shrinks to zero over fadeOrScaleTime, and Lua is called only when the tween
            // completes.
            scaleTween = transform.DOScale(Vector3.zero, fadeOrScaleTime).OnComplete(() =>
            {
                EndCallBackToLua(animationName);
            }).SetEase(Ease.Linear).SetAutoKill(true);
            return;
        }
        EndCallBackToLua(animationName);
    }

    private void EndCallBackToLua(string animationName)
    {
        if (endFun != null)
        {
            endFun.Call(this, animationName, arg0);
        }
    }

    private void StartCallBackToLua(TrackEntry trackEntry)
    {
        if (startFun != null)
        {
            startFun.Call(this, trackEntry.Animation.Name, arg0);
        }
    }

    void OnEnable()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        // Kill(false) stops a tween without running its OnComplete, so a leftover fade or shrink
        // never calls Lua.
        fadeTween.Kill(false);
        scaleTween.Kill(false);
    }

    void OnDestroy()
    {
        if (usespine != null)
        {
            if (usespine.AnimationState != null)
            {
                usespine.AnimationState.Start -= StartCallBackToLua;
                usespine.AnimationState.Complete -= this.OnCompleteEvent;
            }
        }
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        fadeTween.Kill(false);
        scaleTween.Kill(false);
    }
}
