/*
 * One-shot trigger volume for the gyrosphere. The first collider tagged Gyrosphere that enters
 * fires triggerEvent and can lock the sphere onto arrivePositionOverride. It then starts each
 * dino's sequence, plays the trigger sounds that are active, can schedule a delayed fail, and can
 * fade out the music. With continueToNextAtEnd set, each dino plays its next sequence once its
 * current animation nearly finishes. In the editor a translucent box gizmo shows the volume.
 */
using UnityEngine;
using System.Collections;

public class SequenceTrigger : CacheBehaviour {
    /// <summary>
    /// Set on the first qualifying entry and never cleared here, so later entries do nothing.
    /// </summary>
    bool triggered;

    [SerializeField]
    SequenceDino[] sequenceDino;

    public SequenceDino.Sequence[] specificSequence;

    [SerializeField]
    Transform arrivePositionOverride;

    public SoundPlayer[] TriggerSounds;

    public bool triggerFailState;
    public float failStateTriggerDelay;

    public UnityEngine.Events.UnityEvent triggerEvent;

    public bool continueToNextAtEnd;

    public bool fadeOutMusic;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Gyrosphere" && triggered == false)
        {
            triggerEvent.Invoke();
            triggered = true;
            
            if (arrivePositionOverride != null)
            {
                GyroPhysics gyroPhysics = other.GetComponent<GyroPhysics>();
                if (gyroPhysics)
                {
                    // Switching to the GyroLockedOn state pulls the sphere onto the override
                    // transform, but only if the collider has GyroPhysics.
                    gyroPhysics.ChangeState(PhysicsStateType.GyroLockedOn, new GyroLockedOnStateParams(arrivePositionOverride));
                }
            }

            for (int i = 0; i < sequenceDino.Length; i++)
            {
                if (sequenceDino[i] != null)
                {
                    // Specific sequences are used only when both arrays have the same length.
                    // Example: three dinos with two specifics all play their default sequence. An
                    // entry of None also falls back to the default.
                    if(specificSequence.Length == sequenceDino.Length && specificSequence[i] != SequenceDino.Sequence.None)
                    {
                        sequenceDino[i].PlaySpecificSequence(specificSequence[i]);
                    }
                    else
                    {
                        sequenceDino[i].PlaySequence();
                    }
                        
                }

                if (continueToNextAtEnd && sequenceDino[i] != null)
                {
                    StartCoroutine(WaitForContinueOn(sequenceDino[i]));
                }
            }

            if (TriggerSounds != null)
            {
                for (int i = 0; i < TriggerSounds.Length; i++)
                {
                    // Sounds on inactive objects are skipped.
                    if(TriggerSounds[i].gameObject.activeInHierarchy)
                        TriggerSounds[i].Play();
                }
            }
            
            if (triggerFailState)
            {
                StartCoroutine(TriggerFail());
            }
            
            if(fadeOutMusic)
            {
                AudioManager.FadeOutMusic(3);
            }
        }
    }

    IEnumerator TriggerFail()
    {
        yield return new WaitForSeconds(failStateTriggerDelay);
        // The fail goes to whatever state is current when the delay ends.
        GameStateManager.GetCurrentState().OnFailState();
    }

    #region Gizmos
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 1, 0.1f);
        // A unit cube in the trigger's local space shows its position, rotation and scale.
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
    }
    #endregion
    IEnumerator WaitForContinueOn(SequenceDino sequenceDino)
    {
        // The short wait gives the animator time to move into the newly started state before layer
        // 0's normalizedTime is polled. The loop then waits until that time reaches 0.99.
        yield return new WaitForSeconds(0.2f);
        while(sequenceDino.anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
        {
            yield return null;
        }

        sequenceDino.PlaySequence();
    }
}
