/*
 * An empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

public class ShotLine : MonoBehaviour
{
}
