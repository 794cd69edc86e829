/*
 * Shows a message on the child "ConsoleText" TextMesh and scrolls a window of MWidth characters
 * one step every ScrollTime seconds. Messages arrive through GameEvents.SendDebugOutput, which is
 * subscribed in Start and removed in OnDestroy. Each new message restarts from its first
 * character.
 */
using UnityEngine;

public class ConsoleText : MonoBehaviour
{

    int Place;
    float WaitLeft;
    TextMesh mesh;

    [SerializeField]
    private string DefaultText = string.Empty;

    string FullMessage = string.Empty;
    [SerializeField]
    private int MWidth = 7;
    [SerializeField]
    private float ScrollTime = 1f;

    bool ExtraWait = true;

    void Start()
    {        
        Transform childObject = transform.Find("ConsoleText");
        mesh = childObject.GetComponent<TextMesh>();
        WaitLeft = ScrollTime;
        FullMessage = DefaultText;
        Scroll();
        GameEvents.SendDebugOutput += SetMessage;
    }

    void OnDestroy()
    {
        GameEvents.SendDebugOutput -= SetMessage;
    }

    void SetMessage(string message)
    {
        FullMessage = message;
        Place = 0;
        Scroll();
    }

    void Update()
    {
        if (WaitLeft < 0)
        {
            Scroll();
            WaitLeft = ScrollTime;
        }
        else
        {
            WaitLeft -= Time.deltaTime;
        }
    }

    void Scroll()
    {
        // A message no longer than the window is shown whole and never scrolls.
        if (MWidth >= FullMessage.Length)
        {
            mesh.text = FullMessage;
            return;
        }

        // Past the end, the window wraps to the start and holds the first window for an extra
        // tick.
        if (Place + MWidth > FullMessage.Length)
        {
            Place = 0;
            ExtraWait = true;
        }

        mesh.text = FullMessage.Substring(Place, MWidth);

        // For a 10-character message with width 7, the windows run 0,0,1,2,3,3 and then wrap, so
        // the first and last windows each show for two ticks.
        if (!ExtraWait)
        {

            if (Place + MWidth == FullMessage.Length - 1)
                ExtraWait = true;

            Place++;
        }
        else
        {
            ExtraWait = false;
        }
    }
}
