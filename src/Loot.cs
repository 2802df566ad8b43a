/*
 * A BaseLoot subclass that adds nothing; its Start only runs the base Start.
 */
using DG.Tweening;
using EazyTools.SoundManager;
using I2.Loc;
using RC.DataItem;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Loot : BaseLoot
{
    protected override void Start()
    {
        base.Start();
    }
}
