/*
 * Hides a random subset of Objects on Awake, leaving VisibleCount of them shown. The random choice
 * is seeded from today's date, so the same date gives the same choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VisibilityManager : MonoBehaviour {

    [SerializeField]
    protected GameObject[] Objects;

    [SerializeField]
    protected int VisibleCount;

    protected System.Random random;

    protected virtual void Awake()
    {
        random = new System.Random(getSeed());
        hideObjects(getHiddenObjects());
    }

    protected virtual int getSeed()
    {
        return DateTime.Today.GetHashCode();
    }

    protected virtual void hideObjects(List<int> positions)
    {
        Debug.LogFormat("getHiddenObjects() positions.Count : {0}, Objects.Length : {1}", positions.Count, Objects.Length);
        foreach (int i in positions)
        {
            Objects[i].SetActive(false);
        }
    }

    protected virtual List<int> getHiddenObjects()
    {
        var hiddenObjects = new List<int>();
        var range = Enumerable.Range(0, Objects.Length).ToList();
        // Picks Length minus VisibleCount distinct indices without replacement: 5 objects with
        // VisibleCount 2 hide 3. When VisibleCount is at least Length, nothing is hidden.
        for (int i = Objects.Length - VisibleCount; i > 0; i--)
        {
            var r = random.Next(0, range.Count);
            hiddenObjects.Add(range[r]);
            range.RemoveAt(r);
        }

        return hiddenObjects;
    }
}
