/*
 * Serializable MonoBehaviour with no fields or methods of its own.
 */
using System;
using UnityEngine;

namespace RC.Level
{
    [System.Serializable]
    public class PlaneConfig : MonoBehaviour
    {

    }
}
