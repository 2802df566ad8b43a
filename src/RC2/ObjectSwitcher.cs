/*
 * Shows one of several registered objects at a time inside a container, and animates each change
 * with the shared AnimationPresets hide and show tweens. AddObject hands out indexes, and Switch
 * changes the visible object. OnEnable and OnDisable are plain methods called by the owner; they
 * reset the container and kill the running tween.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;
using DG.Tweening;
using RC;

namespace RC2 {
    [Serializable]
    public class ObjectSwitcher {

        [SerializeField] private Transform container;

        private List<GameObject> objects = new List<GameObject>();
        /// <summary>
        /// -1 means nothing has been shown yet.
        /// </summary>
        private int currentObject = -1;
        private Tween tween;

        public void OnEnable() {
            container.gameObject.SetActive(true);
            container.localScale = Vector3.one;

            foreach (var item in objects) {
                item.SetActive(false);
            }

            // An index past the end is clamped, so 5 with three objects becomes 2; with no objects
            // it becomes -1.
            currentObject = Mathf.Min(currentObject, objects.Count - 1);
            if (currentObject >= 0) objects[currentObject].SetActive(true);
        }

        public void OnDisable() {
            if (tween!=null) tween.Kill();
            container.gameObject.SetActive(false);
        }

        public int AddObject(GameObject obj) {
            int index = objects.Count;
            objects.Add(obj);
            return index;
        }

        public void Switch(int target) {
            target = Mathf.Min(target, objects.Count - 1);
            int oldObject = currentObject;
            // Larger targets are first clamped to the last object; negative targets and the
            // current index are then ignored.
            if (target < 0 || currentObject == target) return;
            currentObject = target;

            if (container.gameObject.activeInHierarchy) {
                if (oldObject == -1) {
                    objects[currentObject].SetActive(true);
                    tween = AnimationPresets.Instance.Show(container, tween);
                } else {
                    // oldObject is captured as a local, but currentObject is read when the
                    // callback runs, so a later Switch during the hide decides which object
                    // appears.
                    tween = AnimationPresets.Instance.Hide(container, tween, () => {
                        objects[oldObject].SetActive(false);
                        objects[currentObject].SetActive(true);
                        container.gameObject.SetActive(true);
                        tween = AnimationPresets.Instance.Show(container, tween);
                    });
                }
               
            } else {
                // With the container hidden, the swap happens at once without animation.
                if (oldObject!=-1) objects[oldObject].SetActive(false);
                objects[currentObject].SetActive(true);
            }
        }

        public void Reopen() {
            tween = AnimationPresets.Instance.Hide(container, tween, () =>
            {
                tween = AnimationPresets.Instance.Show(container, tween);
            });
        }
    }
}
