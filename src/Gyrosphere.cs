/*
 * Vehicle with two alert objects, warning and proximity. Starting an alert shows its object and
 * spins the shared container 360° around y every 3 s, looping linearly. The tween is named after
 * the alert object, so stopping that alert stops the tween by that name before hiding the object.
 */
using UnityEngine;
using System.Collections;


public class Gyrosphere : Vehicle
{
    [SerializeField]
    private Transform warning;

    [SerializeField]
    private Transform proximity;

    [SerializeField]
    private Transform container;

    private void ActivateAndRotate(Transform thing)
    {
        thing.gameObject.SetActive(true);

        // The tween runs on container, not on the alert itself. Naming it after the alert is what
        // lets Deactivate find it.
        iTween.RotateAdd(container.gameObject, new Hashtable() { { "name", thing.name }, { "y", 360 }, { "time", 3 }, { "looptype", "loop" }, { "easetype", "linear" } });
    }

    private void Deactivate(Transform thing)
    {
        iTween.StopByName(thing.name);
        thing.gameObject.SetActive(false);
    }


    public void StartWarningAlert()
    {
        ActivateAndRotate(warning);
    }

    public void StopWarningAlert()
    {
        Deactivate(warning);
    }

    public void StartProximityAlert()
    {
        ActivateAndRotate(proximity);
    }

    public void StopProximityAlert()
    {
        Deactivate(proximity);
    }
}
