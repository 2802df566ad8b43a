/*
 * Marks the level's finish line and switches the game to the finish state once per run. Awake
 * registers the component in a static cache read through Instance. Start sets the level length
 * from the flag's position and tells the game mode the flag exists. Each of three 2D physics
 * callbacks calls one guarded method, so the first valid contact ends the run.
 */
using UnityEngine;

namespace RC.Trigger
{
	public class FinishFlag : MonoBehaviour
	{
		[SerializeField]
		private PointerFinishAnimationController pointerFinishAnimationController;

		private const float ozDefPosition = 1f;

		private bool wasTriggered;

		private Transform objectTransformCache;

		private static FinishFlag instanceCache;

		/// <summary>
		/// Gets the transform lazily and caches it, so repeated reads skip the gameObject lookup.
		/// </summary>
		protected Transform objectTransform
		{
			get
			{
				if ((Object)objectTransformCache == (Object)null)
				{
					objectTransformCache = base.gameObject.transform;
				}
				return objectTransformCache;
			}
			set
			{
				objectTransformCache = value;
			}
		}

		public static FinishFlag Instance
		{
			get
			{
				return RC2.RC2Utill.GetInstance(ref instanceCache);
			}
		}

		private void Awake()
		{
			instanceCache = this;
		}

		private void Start()
		{
			setDefaultOzPosition();
			if (CoreData.CurrentLevel != null)
			{
				// The level length is half the flag's local x, so a flag at x 400 gives 200.
				CoreData.CurrentLevel.maxLevelLenght = base.transform.localPosition.x * 0.5f;
			}
			CoreData.gameMode.OnFinishFlag();
		}

		protected void setDefaultOzPosition()
		{
			// The z depth is forced to 1 and x and y are kept.
			if (objectTransform.localPosition.z != 1f)
			{
				objectTransform.localPosition = new Vector3(objectTransform.localPosition.x, objectTransform.localPosition.y, 1f);
			}
		}

		private void OnTriggerEnter2D()
		{
			triggerActionStart();
		}

		private void OnCollisionStay2D()
		{
			triggerActionStart();
		}

		private void OnTriggerStay2D()
		{
			triggerActionStart();
		}

		/// <summary>
		/// A run out of fuel can still finish if no splash is open: its state becomes returnToGame
		/// and then finish. wasTriggered makes sure the animation plays only once.
		/// </summary>
		private void triggerActionStart()
		{
			if (wasTriggered)
			{
				return;
			}
			if (CoreData.gameState != CoreData.GameState.gameRuning)
			{
				if (CoreData.gameState != CoreData.GameState.fuelEmpty)
				{
					return;
				}
				if (SplashController.Instance.HasOpenedSplases)
				{
					return;
				}
				CoreData.gameState = CoreData.GameState.returnToGame;
			}
			if (CoreData.gameState != CoreData.GameState.finish && (CoreData.gameState == CoreData.GameState.gameRuning || CoreData.gameState == CoreData.GameState.returnToGame))
			{
				CoreData.gameState = CoreData.GameState.finish;
				wasTriggered = true;
				pointerFinishAnimationController.Play();
			}
		}
	}
}
