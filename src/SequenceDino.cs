/*
 * An actor that fires animator triggers named after numbered sequences and optionally moves to a
 * start position for each sequence. It can autoplay the next sequence on Start and can begin
 * hidden.
 */
using UnityEngine;

public class SequenceDino : Actor
{
    public enum Sequence
    {
        None,
        Sequence1,
        Sequence2,
        Sequence3,
        Sequence4
    }

    public Animator anim;
    [SerializeField] bool autoplaySequence;
    [SerializeField] bool startHidden;
    public Transform[] sequenceStartPositions;

    [SerializeField] Sequence currentSequence;

    void Start()
    {
        if (autoplaySequence)
            PlaySequence();

        // This runs after any autoplay activation, so startHidden wins and the object ends up
        // hidden.
        gameObject.SetActive(!startHidden);
    }

    public void PlaySequence()
    {
        gameObject.SetActive(true);
        // Steps the enum forward, so None becomes Sequence1. Past Sequence4 the value is 5, and
        // its name is just "5".
        currentSequence++;
        Play(currentSequence);
    }

    public void PlaySpecificSequence(Sequence sequence)
    {
        gameObject.SetActive(true);
        Play(sequence);
    }

    void Play(Sequence sequence)
    {
        anim.SetTrigger(sequence.ToString());

        // Sequence1 uses element 0. The move is skipped for None, for an array that is too short,
        // or for a null entry.
        if (sequenceStartPositions != null && (int)sequence > 0 && sequenceStartPositions.Length >= (int)sequence && sequenceStartPositions[(int)sequence - 1] != null)
            transform.position = sequenceStartPositions[(int)sequence - 1].position;
    }

    void OnDestroy()
    {
    }
}
