using System.Collections;
using UnityEngine;

/// <summary>
/// A panel that shows and hides through routines its subclasses replace.
/// </summary>
public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// Activates the panel, then runs ShowRoutine.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(ShowRoutine());
    }

    /// <summary>
    /// Runs HideRoutine; on a panel that is already inactive it runs to its end at once.
    /// </summary>
    public void Hide()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(HideRoutine());
        }
        else
        {
            IEnumerator Routine = HideRoutine();
            while (Routine.MoveNext())
            {
            }
        }
    }

    public virtual void ShowImmediately()
    {
        gameObject.SetActive(true);
    }

    protected virtual IEnumerator ShowRoutine()
    {
        yield break;
    }

    protected virtual IEnumerator HideRoutine()
    {
        gameObject.SetActive(false);
        yield break;
    }
}
