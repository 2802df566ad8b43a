/*
 * Each frame places this object midway between two points and turns it so its forward follows
 * testVector and its up leans from the first point to the second; with either point unset it does
 * nothing.
 */
using UnityEngine;

public class SpecialWheelsSuspensionElement : MonoBehaviour
{
    [SerializeField]
    private Transform point1;
    [SerializeField]
    private Transform point2;

    [SerializeField]
    private Vector3 testVector = Vector3.forward;
    private Transform thisTransform;
    private Vector3 pos1 = Vector3.zero;
    private Vector3 pos2 = Vector3.zero;
    private float zOffset;

    void Awake()
    {
        if(point1 == null || point2 == null) return;
        thisTransform = gameObject.transform;
    }

    void Start()
    {
        if(point1 == null || point2 == null) return;
    }

    void Update()
    {
        if(point1 == null || point2 == null) return;
        pos1 = point1.transform.position;
        pos2 = point2.transform.position;
        // Points at (0,0,0) and (2,0,0) put the object at (1,0,0).
        var avgPos = (pos1 + pos2) / 2f;
        thisTransform.position = avgPos;
        avgPos.z += zOffset;
        thisTransform.rotation = Quaternion.LookRotation(testVector, pos2 - pos1);
    }
}
