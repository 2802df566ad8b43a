using System.Collections;
using UnityEngine;

namespace RC.MiniGame
{
    /// <summary>
    /// A row of roulette lamps: a running light that loops (one loop takes the set duration), a
    /// finish that stops it at the end of the current loop, and a blink of all lamps. The calls
    /// return the container so they can be chained.
    /// </summary>
    public class LampsContainer : MonoBehaviour
    {
        [SerializeField] private tk2dBaseSprite[] lamps = new tk2dBaseSprite[0];
        [SerializeField] private int lightOnSpriteId = 104;
        [SerializeField] private int lightOffSpriteId = 105;

        private MonoBehaviour owner;
        private Coroutine animationCoroutine;
        private float duration = 1f;
        private int currentLamp;
        private bool finishing;

        /// <summary>
        /// The animations run as coroutines of owner, so they go on while the lamps' own object
        /// is switched off.
        /// </summary>
        public void Init(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        private MonoBehaviour runner
        {
            get { return owner != null ? owner : this; }
        }

        public LampsContainer StartLoopAnimation()
        {
            finishing = false;
            return play(loop());
        }

        /// <summary>
        /// The running light stops, all lamps off, once it has gone round to the end.
        /// </summary>
        public LampsContainer FinishLoopAnimation()
        {
            finishing = true;
            if (animationCoroutine == null && runner.gameObject.activeInHierarchy)
                play(loop());
            return this;
        }

        public LampsContainer KillAnimation()
        {
            if (animationCoroutine != null && runner != null)
                runner.StopCoroutine(animationCoroutine);
            animationCoroutine = null;
            return this;
        }

        /// <summary>
        /// The next loop starts from the first lamp and runs until finished again.
        /// </summary>
        public LampsContainer ResetLooping()
        {
            currentLamp = 0;
            finishing = false;
            return this;
        }

        public LampsContainer SetDuration(float seconds)
        {
            duration = Mathf.Max(seconds, 0.01f);
            return this;
        }

        public LampsContainer SetAllBySpriteId(int spriteId)
        {
            for (int i = 0; i < lamps.Length; i++)
            {
                if (lamps[i] != null)
                    lamps[i].SetSprite(spriteId);
            }
            return this;
        }

        /// <summary>
        /// All lamps blink together until another animation or a kill replaces it.
        /// </summary>
        public void StartBlinkAnimation()
        {
            play(blink());
        }

        private LampsContainer play(IEnumerator animation)
        {
            KillAnimation();
            if (runner.gameObject.activeInHierarchy)
                animationCoroutine = runner.StartCoroutine(animation);
            return this;
        }

        private IEnumerator loop()
        {
            while (lamps.Length > 0)
            {
                SetAllBySpriteId(lightOffSpriteId);
                if (lamps[currentLamp] != null)
                    lamps[currentLamp].SetSprite(lightOnSpriteId);

                yield return new WaitForSeconds(duration / lamps.Length);

                currentLamp = (currentLamp + 1) % lamps.Length;
                if (finishing && currentLamp == 0)
                    break;
            }
            SetAllBySpriteId(lightOffSpriteId);
            finishing = false;
            animationCoroutine = null;
        }

        private IEnumerator blink()
        {
            bool on = true;
            while (true)
            {
                SetAllBySpriteId(on ? lightOnSpriteId : lightOffSpriteId);
                on = !on;
                yield return new WaitForSeconds(duration * 0.5f);
            }
        }
    }
}
