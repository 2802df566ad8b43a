/*
 * Component that reports a fixed object name and moves itself to a given point shifted by 0.65 on
 * x and y, keeping its own z.
 */
using UnityEngine;

public class PartCabinDnd : MonoBehaviour
{
    public string objectName
    {
        get
        {
            return "cabin_01";
        }
    }

    public void setPosition(Vector3 positionElement)
    {
        gameObject.transform.position = new Vector3(positionElement.x + 0.65f, positionElement.y + 0.65f, gameObject.transform.position.z);
    }
}
