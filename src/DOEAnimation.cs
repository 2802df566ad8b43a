using DG.Tweening;
using UnityEngine;

/// <summary>
/// Tween component set up in the inspector (move, scale or rotate of a transform). It is played by
/// a DOE manager (Source), which it tells when it starts and stops; it can also be driven directly.
/// </summary>
public class DOEAnimation : MonoBehaviour, IDOEExecutable
{
	public enum AnimationType
	{
		Move,
		LocalMove,
		Scale,
		LocalRotate
	}

	[SerializeField]
	protected string id;
	[SerializeField]
	protected AnimationType animationType = AnimationType.Scale;
	/// <summary>
	/// The animated object; this one when not set.
	/// </summary>
	[SerializeField]
	protected Transform target;
	[SerializeField]
	protected Vector3 endValue = Vector3.one;
	[SerializeField]
	protected float duration = 0.3f;
	[SerializeField]
	protected Ease ease = Ease.Linear;
	[SerializeField]
	protected int loops = 1;
	[SerializeField]
	protected LoopType loopType = LoopType.Restart;
	/// <summary>
	/// Play from endValue to the current value.
	/// </summary>
	public bool isFrom;

	private Tween tweenCache;
	private DOEAbstractManager sourceCache;
	private bool running;
	private bool rebuild;

	/// <summary>
	/// Kills the tween held in cache (unless it is value) and stores value; null just releases it.
	/// </summary>
	public static void SetTween(ref Tween cache, Tween value)
	{
		if (cache != null && cache != value)
		{
			cache.Kill();
		}
		cache = value;
	}

	public Tween tween
	{
		get { return tweenCache; }
	}

	public DOEAbstractManager Source
	{
		get { return sourceCache; }
		set
		{
			if (running && sourceCache != null && sourceCache != value)
			{
				// The old manager stops counting this animation.
				running = false;
				sourceCache.ManagerOfDOEExecutableChanged(this);
			}
			sourceCache = value;
		}
	}

	public float Duration
	{
		get { return duration; }
		set
		{
			if (duration != value)
			{
				duration = value;
				// A playing tween keeps its length; the next restart builds one with the new length.
				rebuild = true;
			}
		}
	}

	protected Transform Target
	{
		get { return target != null ? target : transform; }
	}

	protected virtual void OnDestroy()
	{
		dropTween();
	}

	/// <summary>
	/// Builds the (paused) tween from the settings, replacing the old one.
	/// </summary>
	public void CreateTween()
	{
		dropTween();
		rebuild = false;
		Tween t = createTween();
		if (t == null)
		{
			return;
		}
		if (isFrom && t is Tweener)
		{
			((Tweener)t).From();
		}
		t.SetEase(ease).SetLoops(loops, loopType).SetAutoKill(false).OnComplete(onTweenComplete);
		t.Pause();
		SetTween(ref tweenCache, t);
	}

	protected virtual Tween createTween()
	{
		Transform t = Target;
		switch (animationType)
		{
			case AnimationType.Move: return t.DOMove(endValue, duration);
			case AnimationType.LocalMove: return t.DOLocalMove(endValue, duration);
			case AnimationType.LocalRotate: return t.DOLocalRotate(endValue, duration);
			default: return t.DOScale(endValue, duration);
		}
	}

	/// <summary>
	/// Copies the inspector settings to another component.
	/// </summary>
	public virtual void CopyFields(DOEAnimation other)
	{
		other.id = id;
		other.animationType = animationType;
		other.target = target == transform ? null : target;
		other.endValue = endValue;
		other.duration = duration;
		other.ease = ease;
		other.loops = loops;
		other.loopType = loopType;
		other.isFrom = isFrom;
	}

	/// <summary>
	/// Plays from the start, reporting the start to Source.
	/// </summary>
	public void DOERestart()
	{
		if (tweenCache == null || rebuild)
		{
			CreateTween();
		}
		if (tweenCache == null)
		{
			return;
		}
		reportStart();
		tweenCache.Restart();
		if (duration <= 0f)
		{
			// Zero length: the end state at once.
			tweenCache.Complete();
		}
	}

	/// <summary>
	/// Restarts when id names this animation (an empty id names every one).
	/// </summary>
	public void DOERestartById(string id)
	{
		if (string.IsNullOrEmpty(id) || id == this.id)
		{
			DOERestart();
		}
	}

	/// <summary>
	/// Back to the start state, stopped.
	/// </summary>
	public void DOERewind()
	{
		if (tweenCache == null)
		{
			CreateTween();
		}
		if (tweenCache != null)
		{
			tweenCache.Rewind();
		}
		reportStop();
	}

	/// <summary>
	/// Jumps to the end state (reports the stop).
	/// </summary>
	public void DOComplete()
	{
		if (tweenCache != null)
		{
			tweenCache.Complete();
		}
		reportStop();
	}

	public void DOEComplete()
	{
		DOComplete();
	}

	public void DOPlay()
	{
		if (tweenCache == null)
		{
			CreateTween();
		}
		if (tweenCache != null)
		{
			reportStart();
			tweenCache.Play();
		}
	}

	public void DOPause()
	{
		if (tweenCache != null)
		{
			tweenCache.Pause();
		}
	}

	/// <summary>
	/// Kills the tween; complete first moves it to its end state.
	/// </summary>
	public void DOKill(bool complete)
	{
		if (tweenCache != null)
		{
			tweenCache.Kill(complete);
			tweenCache = null;
		}
		reportStop();
	}

	private void dropTween()
	{
		SetTween(ref tweenCache, null);
	}

	private void onTweenComplete()
	{
		reportStop();
	}

	private void reportStart()
	{
		if (running)
		{
			return;
		}
		running = true;
		if (sourceCache != null)
		{
			sourceCache.DOEStarted(this);
		}
	}

	private void reportStop()
	{
		if (!running)
		{
			return;
		}
		running = false;
		if (sourceCache != null)
		{
			sourceCache.DOEStoped(this);
		}
	}
}
