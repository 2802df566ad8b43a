/*
 * Plays a hit sound when this object collides, but only while its renderer is on screen and the
 * same clip is not already playing, passing ten times the impact speed to the sound call.
 */
using EazyTools.SoundManager;
using RC.DataItem;
using UnityEngine;

namespace RC.CarElement
{
    public class BrokenPart : MonoBehaviour
    {
        private bool isVisible = false;
        
        private void OnBecameVisible()
        {
            isVisible = true;
        }
        
        private void OnBecameInvisible()
        {
            isVisible = false;
        }

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (isVisible && !AudioManager.IsFxActive(AudioManager.ClipNameID.Part_smithersHit))
            {
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_smithersHit, collision.relativeVelocity.magnitude * 10f);
            }
        }
    }
}
