/*
 * On Awake, sets the mass of every listed obstacle that has a 3D Rigidbody to 1.
 */
using UnityEngine;

namespace RC.CarElement
{
    public class L1BoxBroken : MonoBehaviour
    {
        [SerializeField]
        GameObject[] brokenObstacles;

        void Awake()
        {
            for (int i = 0; i < brokenObstacles.Length; i++)
            {
                // Objects with only a Rigidbody2D, or no body at all, keep their mass.
                if (brokenObstacles[i].GetComponent<Rigidbody>() != null)
                {
                    brokenObstacles[i].GetComponent<Rigidbody>().mass = 1;
                }
            }
        }

    }
}
