/*
 * Collects the direct children that carry a ChaseTrexAttackTarget when it starts. Each frame it
 * counts how many are still active in the hierarchy and deactivates its own GameObject once none
 * remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaseTrexAttackGame : MonoBehaviour
{
    private List<GameObject> _Targets;

    void Start()
    {
        _Targets = new List<GameObject>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            var go = transform.GetChild(i).gameObject;
            var target = go.GetComponent<ChaseTrexAttackTarget>();
            if (target != null)
            {
                _Targets.Add(go);
            }
        }
    }

    void Update()
    {
        var TargetCount = 0;
        for (int i = 0; i < _Targets.Count; ++i)
        {
            var Go = _Targets[i];
            if (Go.activeInHierarchy)
            {
                TargetCount++;
            }
        }

        if (TargetCount < 1)
        {
            gameObject.SetActive(false);
        }
    }
}
