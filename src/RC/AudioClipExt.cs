/*
 * Serializable sound entry holding a clip, its name ID and a loop flag, plus volume (0 to 1,
 * default 0.5) and pitch (-3 to 3, default 1), both limited by Inspector sliders.
 */
using System;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// Класс для элемента хранения звука
    /// </summary>
    [Serializable]
    public class AudioClipExt
    {
        public AudioClip Clip;
        public AudioManager.ClipNameID ClipName;
        public bool CanLoop;
        
        [SerializeField]
        [Range(0, 1)]
        public float Volume = 0.5f;
        [SerializeField]
        [Range(-3, 3)]
        public float Pitch = 1;
        
        public AudioClipExt() {; }
    }
}
