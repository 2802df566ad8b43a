/*
 * Gives a 2D rigidbody a single push when the object starts. The push is straight up with
 * startForce, or, when randomizeDirection is set, up with a random sideways part and a random
 * spin. Awake caches the Rigidbody2D for Start.
 */
using UnityEngine;

public class AddForceOnStart : MonoBehaviour
{
    [SerializeField]
    private float startForce = 600;
    [SerializeField]
    private bool randomizeDirection;

    private Rigidbody2D cachedRb2d;

    // Use this for initialization
    void Awake()
    {
        cachedRb2d = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        if (randomizeDirection)
        {
            // With startForce 600 the force is x in −200..200 and y 601, and the torque falls
            // within −60..60.
            cachedRb2d.AddForce(new Vector2(Random.Range(-startForce/3, startForce/3), 1) + Vector2.up * startForce);
            cachedRb2d.AddTorque(Random.Range(-startForce/10, startForce/10));

        }
        else
        {
            cachedRb2d.AddForce(Vector2.up*startForce);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
