/*
 * Plays a configured sequence of Spine animations on the SkeletonGraphic on the same object.
 * PlayAnimation starts the entry of ListGraphicListDatas at the given index on track 0, and each
 * Complete event advances the index and plays the next entry. Awake records and logs the
 * skeleton's animation names. OnEnable restarts the sequence from entry 0 when isAcitiveRestart is
 * set.
 */
using UnityEngine;
using System;
using LuaInterface;
using System.Collections.Generic;
using Spine.Unity;
using Spine;

[Serializable]
public class LuaSpineSkeletonGraphicList : MonoBehaviour
{
    //动画名称列表，用于播放动画传入动画名称
    private List<string> animationNameList = new List<string>();
    public List<GraphicListData> ListGraphicListDatas = new List<GraphicListData>();

    public SkeletonGraphic usespine = null;
    private Coroutine _coroutine;
    /// <summary>
    /// Position in ListGraphicListDatas of the entry now playing. Only OnEnable resets it.
    /// </summary>
    private int index = 0;

    //物体重新激活时是否播放动画
    public bool isAcitiveRestart = false;

    [Serializable]
    public class GraphicListData
    {
        public string animationName;
        public bool isLoop;
    }

    void Awake()
    {
        usespine = GetComponent<SkeletonGraphic>();
        if (usespine != null && usespine.AnimationState != null)
        {
            usespine.AnimationState.Start += StartCallBackToLua;
            usespine.AnimationState.Complete += OnCompleteEvent;

            //获取动画名
            foreach (var animation in usespine.Skeleton.Data.Animations)
            {
                animationNameList.Add(animation.Name);
                Debug.LogError("AnimationName:" + animation.Name);
            }
        }
    }
    void StartCallBackToLua(TrackEntry trackEntry)
    {
    }

    /// <summary>
    /// Example: with three entries, completing entry 2 sets index to 3, which PlayAnimation
    /// ignores, so the sequence stops there.
    /// </summary>
    void OnCompleteEvent(TrackEntry trackEntry)
    {
        index++;
        PlayAnimation(index);
    }

    /// <summary>
    /// 获取动画名称列表
    /// </summary>
    /// <returns></returns>
    public string[] GetAnimationNameList()
    {
        return animationNameList.ToArray();
    }


    public void PlayAnimation(int t_index)
    {
        // Indexes past the end of the list are ignored, and null entries are skipped.
        if (t_index >= ListGraphicListDatas.Count) return;

        GraphicListData data = ListGraphicListDatas[t_index];
        if (usespine != null && usespine.AnimationState != null && data != null)
        {
            usespine.AnimationState.SetAnimation(0, data.animationName, data.isLoop);
        }
    }

    void OnEnable()
    {
        if (_coroutine != null) StopCoroutine(_coroutine);

        if(isAcitiveRestart)
        {
            index = 0;
            PlayAnimation(index);
        }
    }

    void OnDestroy()
    {
        if (usespine != null && usespine.AnimationState != null)
        {
            usespine.AnimationState.Start -= StartCallBackToLua;
            usespine.AnimationState.Complete -= OnCompleteEvent;
        }
    }
}
