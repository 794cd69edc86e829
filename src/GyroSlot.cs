/*
 * Gyrosphere slot that never unslots. When its slot tween finishes, it gives the parent
 * GyroPhysics' input full control, activates any scene object named Pusher, hides the first
 * tutorial text, shows and fades the second, and invokes OnSlotEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class GyroSlot : Slottable
{
    private GyroPhysics MyPhysics;

    public GameObject firstTutorialText;
    public GameObject secondTutorialText;

    public UnityEvent OnSlotEvent = new UnityEvent();

    void Awake()
    {
        // Requires a GyroPhysics on the parent object.
        MyPhysics = transform.parent.GetComponent<GyroPhysics>();
    }

    public override void OnFinishedSlotTween()
    {
        base.OnFinishedSlotTween();
        MyPhysics.GetInput().FullControl = true;

        //Special tutorial case to turn on the gyropusher
        

        GameObject Pusher = GameObject.Find("Pusher");
        if (Pusher != null)
        {
            Pusher.GetComponent<Gyropusher>().Activate();
        }

        if (firstTutorialText != null)
        {
            firstTutorialText.SetActive(false);
        }

        
        if (secondTutorialText != null)
        {
            secondTutorialText.SetActive(true);
            // The second text appears at once, then fades to alpha 0 over 2 s after a 2 s delay.
            iTween.FadeTo(secondTutorialText, iTween.Hash("alpha", 0, "time", 2, "delay", 2));
        }

        //Custom event
        OnSlotEvent.Invoke();
    }

    public override bool CanUnslot()
    {
        return false;
    }
}
