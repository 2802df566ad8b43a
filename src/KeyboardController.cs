/*
 * Unity component with an empty per-frame Update, so it does nothing.
 */
using UnityEngine;

public class KeyboardController : MonoBehaviour
{
    void Update()
    {
    }
}
