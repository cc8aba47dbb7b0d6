/*
 * Connects a Spine SkeletonGraphic on the same object to Lua. Awake subscribes to the Spine track
 * Start and Complete events and records the skeleton's animation names, and PlayAnimation sets
 * track 0. Start events call the Lua start function directly. On Complete, the end path can wait
 * delayCallBackTime in a coroutine, then fade a CanvasGroup or shrink the transform to zero, and
 * finally calls the Lua end function with the animation name and arg0. InitFadeOrScale has to run
 * before the animation completes for the fade or scale to take effect.
 */
using UnityEngine;
using System.Collections;
using LuaInterface;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using DG.Tweening;

/// <summary>
/// Spine动画关连函数
/// 仅限于在Lua使用UI下Spine动画
/// </summary>
public class LuaSpineSkeletonGraphic : MonoBehaviour
{
    //动画名称列表，用于播放动画传入动画名称
    private List<string> animationNameList = new List<string>();

    private SkeletonGraphic[] spines = null;
    private LuaFunction startFun;
    private LuaFunction endFun;
    public SkeletonGraphic usespine = null;
    private float delayCallBackTime = 0;
    private Coroutine _coroutine;
    /// <summary>
    /// Both callbacks share arg0, so whichever of StartCallBack or EndCallBack ran last sets the
    /// value that both pass to Lua.
    /// </summary>
    public string arg0;

    /// <summary>
    /// Scale captured in Awake. PlayAnimation restores it, so a shrink to zero from an earlier end
    /// does not carry over to the next play.
    /// </summary>
    Vector3 localScale = Vector3.one;
    bool isFade = false;
    bool isScale = false;
    float fadeOrScaleTime = 0.0f;
    CanvasGroup canvasGroup = null;
    Tween scaleTween;
    Tween fadeTween;

    //物体重新激活时是否播放动画
    public bool isAcitiveRestart = false;

    void Awake()
    {
        usespine = GetComponent<SkeletonGraphic>();
        if (usespine != null && usespine.AnimationState != null)
        {
            usespine.AnimationState.Start += StartCallBackToLua;
            usespine.AnimationState.Complete += OnCompleteEvent;

            //获取动画名
            foreach(var animation in usespine.Skeleton.Data.Animations)
            {
                animationNameList.Add(animation.Name);
            }

            localScale = transform.localScale;
        }
    }

    /// <summary>
    /// 获取动画名称列表
    /// </summary>
    /// <returns></returns>
    public string[] GetAnimationNameList()
    {
        return animationNameList.ToArray();
    }


    public void InitFadeOrScale(bool isFade, bool isScale, float fadeOrScaleTime)
    {
        this.isFade = isFade;
        if (isFade)
        {
            if (canvasGroup == null)
            {
                // The CanvasGroup is created once and reused. It also turns off interaction and
                // raycasts for everything under this object.
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 1;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        if (isScale)
        {
            // Only the current scale is reset to one. The stored Awake scale stays as it was, so
            // PlayAnimation still restores that value.
            transform.localScale = Vector3.one;
        }

        this.isScale = isScale;
        this.fadeOrScaleTime = fadeOrScaleTime;
    }

    public void PlayAnimation(string animationName = "", bool isloop = false)
    {
        if (canvasGroup)
        {
            canvasGroup.alpha = 1;
        }
        transform.localScale = localScale;

        // With no name given, the first animation in the skeleton data is played.
        if (string.IsNullOrEmpty(animationName))
        {
            animationName = animationNameList[0];
        }
        if (usespine != null && usespine.AnimationState != null)
        {
            // Replaces whatever is on track 0. Spine then raises Start for the new entry, which
            // reaches the Lua start function.
            usespine.AnimationState.SetAnimation(0, animationName, isloop);
        }
    }


    /// <summary>
    /// 初始化开始播放动画方法回调
    /// </summary>
    /// <param name="startFun"></param>
    public void StartCallBack(LuaFunction startFun,string arg0 = "")
    {
        this.startFun = startFun;
        this.arg0 = arg0;
    }

    /// <summary>
    /// 播放完毕动画方法回调
    /// </summary>
    /// <param name="endFun"></param>
    public void EndCallBack(LuaFunction endFun, string arg0 = "", float delayCallBack = 0)
    {
        this.endFun = endFun;
        this.arg0 = arg0;
        delayCallBackTime = delayCallBack;
    }

    void OnCompleteEvent(TrackEntry trackEntry)
    {
        if(endFun != null)
        {
            // A delay of exactly 0 runs the end path at once. Any other value goes through
            // DelayEndCallBack, and a newer completion stops a delay that is still pending.
            // Example: a delay of 0.5 with a fade time of 0.3 calls Lua about 0.8 seconds after
            // the animation ends.
            if (delayCallBackTime == 0)
            {
                ScaleOrFadeAnimation(trackEntry.Animation.Name);
            }
            else
            {
                if (_coroutine != null) StopCoroutine(_coroutine);
                _coroutine = StartCoroutine(DelayEndCallBack(trackEntry.Animation.Name));
            }
        }
    }

    IEnumerator DelayEndCallBack(string animationName)
    {
        yield return new WaitForSeconds(delayCallBackTime);
        ScaleOrFadeAnimation(animationName);
    }

    void ScaleOrFadeAnimation(string animationName)
    {
        // Fade wins when both fade and scale are set. Without a CanvasGroup the fade is skipped
        // and Lua is called at once. With a tween, Lua is called only after the tween finishes.
        if (isFade)
        {
            if (canvasGroup)
            {
                fadeTween = canvasGroup.DOFade(0, fadeOrScaleTime).OnComplete(() => { EndCallBackToLua(animationName); }).SetEase(Ease.Linear).SetAutoKill();
            }
            else
            {
                EndCallBackToLua(animationName);
            }
        }
        else if (isScale)
        {
            scaleTween = transform.DOScale(Vector3.zero, fadeOrScaleTime).OnComplete(() => { EndCallBackToLua(animationName); }).SetEase(Ease.Linear).SetAutoKill();

        }
        else 
        {
            EndCallBackToLua(animationName);
        }
    }

    void EndCallBackToLua(string animationName)
    {
        if (endFun != null)
        {
            endFun.Call(this, animationName,arg0);
        }
    }

    void StartCallBackToLua(TrackEntry trackEntry)
    {
        if (startFun != null)
        {
            startFun.Call(this, trackEntry.Animation.Name, arg0);
        }
    }

    void OnEnable()
    {
        // Re-enabling cancels a pending delayed end and kills running tweens so no stale end
        // callback fires. With isAcitiveRestart set, the first animation replays without looping.
        if (_coroutine != null) StopCoroutine(_coroutine);

        fadeTween.Kill();
        scaleTween.Kill();

        if (isAcitiveRestart)
            PlayAnimation();
    }

    void OnDestroy()
    {
        // Unsubscribes so the Spine state stops calling into this component once it is destroyed.
        if (usespine != null && usespine.AnimationState != null)
        {
            usespine.AnimationState.Start -= StartCallBackToLua;
            usespine.AnimationState.Complete -= OnCompleteEvent;
        }

        if (_coroutine != null) StopCoroutine(_coroutine);

        fadeTween.Kill();
        scaleTween.Kill();
    }
}
