/*
 * Holds speed and offset settings for a parallax layer and caches its own Transform on first
 * access.
 */
using UnityEngine;
using DG.Tweening;

public class Parallax : MonoBehaviour
{
    public float speed = 1;
    public float offsetY = 1;
    public float offset = 3;

    Transform transformLayerCache;
    Transform transformLayer
    {
        get
        {
            if (transformLayerCache == null)
                transformLayerCache = transform;
            return transformLayerCache;
        }
        set { transformLayerCache = value; }
    }
    
    void Update()
    {

    }
}
