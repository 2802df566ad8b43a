/*
 * Serializable holder of a part's broken-state objects and its bang effect, read through getters
 * by PartPhysics, plus a static callback for impact speed.
 */
using UnityEngine;

namespace RC.CarElement
{
    [System.Serializable]
    class Destroible
    {
        [SerializeField] private GameObject brokenObjectPref;
        [SerializeField] private GameObject[] brokenObjectsPref;
        [SerializeField] private BangFX bangFxPref;

        public GameObject BrokenObjectPref
        {
            get { return brokenObjectPref; }
        }

        public GameObject[] BrokenObjectsPref
        {
            get { return brokenObjectsPref; }
        }

        public BangFX BangFxPref
        {
            get { return bangFxPref; }
        }

        /// <summary>
        /// Starts as an empty lambda, so PartPhysics can invoke it on every collision without a
        /// null check; assigning a new delegate replaces it.
        /// </summary>
        public static System.Action<float> DestroyShockAbsorption = (force) => { };
    }
}
