using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Reuse objects and avoid unnecessary memory allocation
    /// </summary>
    public class Pool <T> : IEnumerable
        where T : MonoBehaviour
    {
        private T pref;
        private List<T> pool = new List<T>();
        private int count;

        public Action<Pool<T>> OnCountChanged = a => { };
        public readonly bool UsePrefabAsObject = true;

        public Pool(T pref, bool usePrefabAsObject = true)
        {
            this.pref = pref;
            UsePrefabAsObject = usePrefabAsObject;
        }

        public T this[int i]
        {
            get { return pool[i]; }
        }

        public T Pref
        {
            get { return pref; }
        }

        /// <summary>
        /// For example, the current adventure in the game. 
        /// the field pool - contains all adventure presenters. 
        /// At the beginning of the game, the Uses field is 0. 
        /// Thus, the user does not use any and all adventure presenters deactivated. 
        /// As soon as current adventure is selected, then the field uses is equal to 1 and 
        /// pool[0] is activated
        /// If the user returns to the menu of selecting user adventure, then field uses is equal to 0
        /// and the user will no longer use pool presenter adventure[0] 
        /// </summary>
        public int Count
        {
            get { return count; }
            set
            {
                if (pref == null)
                    Debug.LogErrorFormat("Pool.set_Count (884232) : Pool<{0}>.pref : null ", typeof(T).Name);

                // A negative count is ignored and leaves the pool untouched, with no event raised.
                if (value < 0)
                    return;

                count = value;

                // When prefab reuse is on, the prefab itself becomes the first pooled element, so
                // the scene object passed in as pref is shown as item 0 instead of being cloned.
                if (UsePrefabAsObject && pool.Count == 0 && value > 0)
                    pool.Add(pref);

                var poolCount = pool.Count;
                while (count > pool.Count)
                {
                    creatObject();
                    poolCount++;
                }

                // Items below count are always active and items from count up are always inactive,
                // so count splits the list into used and free parts.
                for (int i = 0; i < count; i++)
                {
                    var p = pool[i];
                    p.gameObject.SetActive(true);
                }

                for (int i = count; i < pool.Count; i++)
                {
                    var p = pool[i];
                    p.gameObject.SetActive(false);
                }

                OnCountChanged(this);
            }
        }

        /// <summary>
        /// Only used items are enumerated; inactive spares stay hidden from callers.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < count; i++)
            {
                var p = pool[i];

                yield return p;
            }
        }

        public void Update(Action<T, int> updater)
        {
            for (int i = 0; i < count; i++)
                updater(pool[i], i);
        }

        public void SetActiveAll(bool value)
        {
            for (int i = 0; i < count; i++)
            {
                var p = pool[i];
                p.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// At first, an attempt to take free , not used item
        /// If it fails, created a new object, and return it 
        /// </summary>
        /// <returns>New T object</returns>
        public T GetNew()
        {
            T ret = null;

            if (pref == null)
                Debug.LogErrorFormat("Pool.GetNew (532bd5) : Pool<{0}>.pref : null ", typeof(T).Name);

            // A free item sits at index count, the first inactive slot, so reuse always takes the
            // lowest free index.
            if (count < pool.Count)
                ret = pool[count];
            else if (UsePrefabAsObject && pool.Count == 0)
            {
                pool.Add(pref);
                ret = pref;
            }
            else
                ret = creatObject();

            // Count grows by one even when the item was reused, keeping the used and free split in
            // line with the Count setter.
            count++;
            ret.gameObject.SetActive(true);

            OnCountChanged(this);

            return ret;
        }

        T creatObject()
        {
            var ret = UnityEngine.Object.Instantiate(pref);
            pool.Add(ret);
            // Clones share the prefab's parent and local scale, so they land in the same container
            // at the same size as the template.
            ret.transform.parent = pref.transform.parent;
            ret.transform.localScale = pref.transform.localScale;
            return ret;
        }
    }
}
