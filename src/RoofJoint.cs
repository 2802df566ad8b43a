/*
 * Models a roof that breaks off on a hard hit: when a collision's relative speed reaches
 * RoofHealth, a coroutine waits CrackDelay seconds and then swaps the roof for its broken pieces.
 * The roof-enabled flag and its change event are static, so every RoofJoint shares them. Setting
 * EnableRoofJoint raises the event, while SwitchRoof writes the field directly without raising it.
 */
using RC;
using RC.CarElement;
using System.Collections;
using UnityEngine;

public class RoofJoint : MonoBehaviour
{
    [SerializeField]
    private float RoofHealth = 800;
    [SerializeField]
    private float CrackDelay = 0.1f;
    public GameObject brokenObjects;
    private static bool enableRoofJoint;
    public static event RoofStateAction OnRoofStateChanged;
    public delegate void RoofStateAction(bool state);

    public static bool EnableRoofJoint
    {
        get
        {
            return enableRoofJoint;
        }
        set
        {
            enableRoofJoint = value;
            if (OnRoofStateChanged != null)
            {
                OnRoofStateChanged(value);
            }
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        // With the default of 800, a hit at a relative speed of 800 or more starts the break, and
        // slower hits do nothing.
        if (coll.relativeVelocity.magnitude >= RoofHealth)
        {
            StartCoroutine(IEChangeState());
        }
    }

    IEnumerator IEChangeState()
    {
        yield return new WaitForSeconds(CrackDelay);

        ChangeState(false);
    }

    public void ChangeState(bool state)
    {
        if (state)
        {
            brokenObjects.transform.position = gameObject.transform.position;
            brokenObjects.SetActive(false);
            gameObject.SetActive(true);
        }
        else
        {
            brokenObjects.transform.position = gameObject.transform.position;
            brokenObjects.SetActive(true);
            gameObject.SetActive(false);

            // The crash sound only starts if it is not already playing, so overlapping breaks do
            // not stack it.
            if (!AudioManager.IsFxActive(AudioManager.ClipNameID.Part_crash))
            {
                AudioManager.PlayHitFx(AudioManager.ClipNameID.Part_crash, -1);
            }
            EnableRoofJoint = false;
        }
    }

    public void SwitchRoof(bool state)
    {
        enableRoofJoint = state;
        if (state == true)
        {
            brokenObjects.transform.position = gameObject.transform.position;
            brokenObjects.SetActive(false);
            gameObject.SetActive(true);
        }
        else
        {
            brokenObjects.transform.position = gameObject.transform.position;
            // Unlike ChangeState(false), turning the roof off here also hides the broken pieces
            // and plays no sound.
            brokenObjects.SetActive(false);
            gameObject.SetActive(false);
        }
    }

}
