/*
 * When spawned, plays an explosion sound, throws each listed fragment with a random force in its
 * local frame, and pushes away every rigidbody with a collider within 7 units.
 */
using System.Collections.Generic;
using UnityEngine;
using RC.CarElement;
using EazyTools.SoundManager;

namespace RC.RoverPart
{
    public class L1BoxSkulBroken : MonoBehaviour
    {
        [SerializeField]
        private List<Rigidbody2D> parts = new List<Rigidbody2D>();
        [SerializeField]
        private float RoverPartsExplosionForce = 450;
        [SerializeField]
        private float BoxPartsExplosionForce = 450f;

        void Start()
        {
            AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_explosion);

            foreach (var item in parts)
            {
                // x lies between -1 and 1 and y between 0.3 and 1, so each fragment always gets
                // some push along its local up axis.
                Vector2 vector2 = new Vector2(Random.Range(-1f, 1f), Random.Range(0.3f, 1f));
                item.AddRelativeForce(vector2 * BoxPartsExplosionForce);
            }

            Collider2D[] collider = Physics2D.OverlapCircleAll(gameObject.transform.position, 7);
            foreach (var item in collider)
            {
                // A collider centred exactly here gets a zero direction and no push, and a body
                // with several colliders in range is pushed once per collider.
                var explosionDir = item.transform.position - gameObject.transform.position;
                explosionDir.Normalize();
                if (item.attachedRigidbody != null)
                {
                    // Scaling by mass gives bodies of every mass the same change in velocity. The
                    // force is applied in world space, along the outward direction.
                    item.attachedRigidbody.AddForce(explosionDir * item.attachedRigidbody.mass * RoverPartsExplosionForce);                   
                }
            }
        }
    }
}
