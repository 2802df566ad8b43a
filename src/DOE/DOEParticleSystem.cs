using RC2;
using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor.SceneManagement;
using UnityEditor.Callbacks;
#endif

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DOE {
    [AddComponentMenu("DOE/DOEParticleSystem")]
    public class DOEParticleSystem : MonoBehaviour, IDOEExecutable {
        [Serializable]
        public class DOEParticle : DOEListOfTweenCreators {
            [SerializeField] public uint CountOfParticles;
            [SerializeField] public List<MonoBehaviour> Prefabs = new List<MonoBehaviour>();

            public override string Name {
                get {
                    if (Prefabs.Count == 0 || Prefabs[0] == null) return "None";
                    return Prefabs[0].name;
                }
            }

            static DOEDataReader reader;

            public float Init(List<Tween> tweens, MonoBehaviour obj) {
                float max = 0;
                if (creators == null) LoadTweenCreators(reader);

                foreach (var creator in creators) {
                    max = Mathf.Max(max, creator.Duration);
                    tweens.Add(creator.CreateTween(obj).SetAutoKill(false));
                }
                return max;
            }
        }

        [SerializeField]
        public List<DOEParticleSystem.DOEParticle> types = new List<DOEParticle>();

        private List<Tween> tweens = new List<Tween>();

        private float maxDuration;

        private DOEControllerOfAnimationProcess<DOEParticleSystem> controller;

        private DOEAbstractManager sourceCache;

        public DOEAbstractManager Source {
            get {
                return sourceCache;
            }
            set {
                sourceCache = value;
            }
        }


        private class PoolOfParticles {
            DOEParticle type;
            List<Pool<MonoBehaviour>> pools = new List<Pool<MonoBehaviour>>();

            public PoolOfParticles(DOEParticle type) {
                this.type = type;
            }

            public float InitPools(List<Tween> tweens) {
                float max = 0;
                for(int i = 0; i < type.Prefabs.Count; i++) {
                    Pool<MonoBehaviour> pool;
                    MonoBehaviour prefab = type.Prefabs[i];

                    if (pools.Count <= i) {
                        pool = new Pool<MonoBehaviour>(prefab, true);
                        pools.Add(pool);
                    }
                    else {
                        pool = pools[i];
                    }

                    pool.Count = ((int)type.CountOfParticles);
                    foreach (MonoBehaviour obj in pool) {
                        obj.transform.localPosition = Vector3.zero;
                        max = Mathf.Max(max, type.Init(tweens, obj));
                    }
                }
                return max;
            }
        }
        
        private void Awake() {
            SequenceInitializer.AddInitialization(
                SequenceInitializer.Priority.last, 
                "(658335) DOEParticleSystem name:" + name,
                OnEnable
                );
            controller = new DOEControllerOfAnimationProcess<DOEParticleSystem>(this);
            controller.Duration = () => {
                return maxDuration;
            };
            controller.ComplateTween = DOEComplate;
        }
        void OnEnable() {
            if (pools.Count < types.Count) DOECommit();
        }

        private List<PoolOfParticles> pools = new List<PoolOfParticles>();

        public void DOEPlay() {
            if (!controller.TryRun()) return;

            foreach (var tween in tweens) {
                tween.Play();
            }
        }

        public void DOERestart() {
            if (!controller.TryRun()) return;

            foreach (var tween in tweens) {
                tween.Restart(true);
            }
        }
        public void DOERewind() {
            controller.ForceStop();

            foreach (var tween in tweens) {
                tween.Rewind(true);
            }
        }

        public void DOEComplate() {
            foreach (var tween in tweens) {
                tween.Complete();
            }
        }
        
        public void DOEKill() {
            foreach (var tween in tweens) {
                tween.Rewind(true);
                tween.Kill();
            }
            tweens.Clear();
        }

        public void DOECommit() {
            DOEKill();

            maxDuration = 0;
            for (int i = 0; i < types.Count; i++) {
                DOEParticle type = types[i];
                PoolOfParticles pool;

                if (pools.Count <= i) {
                    pool = new PoolOfParticles(type);
                    pools.Add(pool);
                }
                else {
                    pool = pools[i];
                }

                maxDuration = Mathf.Max(maxDuration, pool.InitPools(tweens));
            }

            DOERewind();
        }

        private float initPool(Pool<MonoBehaviour> pool, DOEParticle type) {
            float max = 0;
            return max;
        }
    }

}
