// Stand-in for the Spine runtime (Spine, Spine.Unity): named animations with a duration, an
// AnimationState that plays them on tracks and raises Start and Complete, and the UI SkeletonGraphic
// that advances it every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; }
		public float Duration { get; }
	}

	public class SkeletonData
	{
		public List<Animation> Animations { get; } = new List<Animation>();
	}

	public class Skeleton
	{
		public Skeleton(SkeletonData data) { Data = data; }
		public SkeletonData Data { get; }
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		internal bool loop;
		internal float time;
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public event TrackEntryDelegate Start, Complete;

		readonly SkeletonData data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var animation = data.Animations.FirstOrDefault(a => a.Name == animationName)
				?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
			var entry = tracks[trackIndex] = new TrackEntry { Animation = animation, loop = loop };
			Start?.Invoke(entry);
			return entry;
		}

		// Complete comes at the end of the animation, and at the end of every cycle when it loops.
		public void Update(float delta)
		{
			foreach (var entry in tracks.Values.ToList())
			{
				float duration = entry.Animation.Duration, before = entry.time;
				entry.time += delta;
				if (entry.loop ? (int)(entry.time / duration) > (int)(before / duration) : before < duration && entry.time >= duration)
					Complete?.Invoke(entry);
			}
		}
	}
}

namespace Spine.Unity
{
	public class SkeletonDataAsset
	{
		internal readonly SkeletonData data = new SkeletonData();

		public SkeletonDataAsset(params Animation[] animations) { data.Animations.AddRange(animations); }
	}

	public class SkeletonGraphic : UnityEngine.UI.Graphic
	{
		public Skeleton Skeleton { get; private set; }
		public AnimationState AnimationState { get; private set; }

		// Made with its state, so the scripts' Awake finds it.
		public static SkeletonGraphic AddSkeletonGraphicComponent(GameObject gameObject, SkeletonDataAsset skeletonDataAsset)
		{
			var graphic = gameObject.AddComponent<SkeletonGraphic>();
			graphic.Skeleton = new Skeleton(skeletonDataAsset.data);
			graphic.AnimationState = new AnimationState(skeletonDataAsset.data);
			return graphic;
		}

		public virtual void Update() => AnimationState?.Update(Time.deltaTime);
	}
}
