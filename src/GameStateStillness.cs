/*
 * Stillness level. After an opening wait and three countdown ticks it starts the T-rex and truck
 * animators and enables per-frame checks. Each frame it compares the head and controller heading
 * vectors with the previous frame's. Animator state behaviours call back into it: entering an anim
 * step chooses which checks run, entering the pass state re-enables checks, the fail state keeps
 * them off, and ending states report fail or success through GameStateManager. Staying still for
 * longer than stillDuration of checked time triggers the pass animation. Moving past the fail
 * threshold triggers the fail animation, and the warn threshold flashes red and plays a voice
 * line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class GameStateStillness : GameStateDemoLevel
{
    /// <summary>
    /// Assigned in Start. The mecanim behaviours reach this state only through this field.
    /// </summary>
    [HideInInspector]
    public static GameStateStillness Instance;

    [SerializeField] private GameObject TRex;
    [SerializeField] private GameObject Truck;
    [SerializeField] private PlayVO WarningVO;
    [SerializeField] private bool loggingOn;

    [SerializeField] private StillnessThreshold HeadThreshold;
    [SerializeField] private StillnessThreshold ControllerThreshold;

    [SerializeField] private AnimStep[] AnimSteps;

    [SerializeField] private UnityEvent CountdownEvent = new UnityEvent();
    [SerializeField] private UnityEvent BeginEvent = new UnityEvent();

    /// <summary>
    /// Seconds between Start and the first countdown tick.
    /// </summary>
    [SerializeField] private float OpeningWaitTime = 5.0f;

    /// <summary>
    /// Seconds of pass/fail-checked time the player must stay still to pass.
    /// </summary>
    [SerializeField] private float stillDuration = 30.0f;

    /// <summary>
    /// Each heading is the offset from the camera or controller node to its heading node. The
    /// vectors are not normalized, so the thresholded dot products depend on their lengths as well
    /// as the angle between them.
    /// </summary>
    private Vector3 HeadDirection_Current;
    private Vector3 ControllerDirection_Current;
    private Vector3 HeadDirection_Previous;
    private Vector3 ControllerDirection_Previous;

    public override GameStateType GetStateType()
    {
        return GameStateType.Stillness;
    }


    private GameController controller;
    
    private Animator TruckAnimator;
    private Animator TRexAnimator;

    private float stillTimer;

    private bool DoChecks;

    Dictionary<string, AnimStep> AnimStepsDict;
    AnimStep CurrentAnimStep;

    /// <summary>
    /// Replaces the base Start instead of calling it: it repeats the base's three coroutines and
    /// adds BeginSequence.
    /// </summary>
    protected override void Start()
    {
        Instance = this;

        controller = GameController.Instance;

        // Built before any animator callback can look up a step name. A duplicate animStepName
        // makes Dictionary.Add throw.
        InitAnimStepDict();

        TRexAnimator = TRex.GetComponent<Animator>();
        TruckAnimator = Truck.GetComponent<Animator>();

        StartCoroutine(CameraCheck());
        StartCoroutine(RegisterState());

        // Audio
        StartCoroutine(StartPlaylist());

        StartCoroutine(BeginSequence());
    }

    void InitAnimStepDict()
    {
        AnimStepsDict = new Dictionary<string, AnimStep>();
        for(int i = 0; i < AnimSteps.Length; i++)
        {
            AnimStep s = AnimSteps[i];
            AnimStepsDict.Add(s.AnimStepBehaviour.animStepName, s);
        }
    }

    IEnumerator BeginSequence()
    {
        yield return new WaitForSeconds(OpeningWaitTime);
        // Three ticks 0.5 s apart, so Begin runs OpeningWaitTime + 1.5 s after Start. With the
        // defaults that is 6.5 s.
        for(int i = 0; i < 3; i++)
        {
            CountdownEvent.Invoke();
            StillnessLog("Countdown " + (i + 1));
            yield return new WaitForSeconds(0.5f);
        }
            
        Begin();
    }

    void Begin()
    {
        StillnessLog("Begin");
        BeginEvent.Invoke();
        // Seeding both previous and current headings with the live pose keeps the first
        // comparisons from using zero vectors.
        InitializeDirections();
        DoChecks = true;

        // Begin animation
        TRexAnimator.SetTrigger("DoStart");
        TruckAnimator.SetTrigger("DoStart");
    }

    void InitializeDirections()
    {
        HeadDirection_Current = GameController.GetVisualHeadingNode().position - GameController.GetCamTransform().position;
        ControllerDirection_Current = GameController.GetControllerHeadingNode().position - GameController.GetControllerNode().position;
        HeadDirection_Previous = HeadDirection_Current;
        ControllerDirection_Previous = ControllerDirection_Current;
    }


    void UpdateDirections()
    {
        HeadDirection_Previous = HeadDirection_Current;
        ControllerDirection_Previous = ControllerDirection_Current;

        HeadDirection_Current = GameController.GetVisualHeadingNode().position - GameController.GetCamTransform().position;
        ControllerDirection_Current = GameController.GetControllerHeadingNode().position - GameController.GetControllerNode().position;
    }

    enum Elements
    {
        Head,
        Controller
    }

    [System.Serializable]
    struct StillnessThreshold
    {
        public float warnThreshold;
        public float failThreshold;

        public bool IsInWarnThreshold(Vector3 currentHeading, Vector3 keyHeading)
        {
            float dot = Vector3.Dot(currentHeading, keyHeading);
            return dot < warnThreshold;
        }

        public bool IsInFailThreshold(Vector3 currentHeading, Vector3 keyHeading)
        {
            float dot = Vector3.Dot(currentHeading, keyHeading);
            return dot < failThreshold;
        }
    }

    [System.Serializable]
    class AnimStep
    {
        public StillnessAnimStepMecanimBehaviour AnimStepBehaviour;
        public bool DoPassFailCheck;
        public bool ShowWarnings;

        /// <summary>
        /// Headings are sampled whenever either check is on for the step.
        /// </summary>
        public bool UpdateDirections { get { return DoPassFailCheck || ShowWarnings; } }
    }

    protected void Update()
    {
        DoChecksIfNeeded();
    }
    
    /// <summary>
    /// Checks compare consecutive frames, so they measure movement within one frame, not drift from
    /// the starting pose.
    /// </summary>
    private void DoChecksIfNeeded()
    {
        if (!DoChecks)
            return;

        UpdateDirectionsIfNeeded();
        
        if (ShouldDoWarnCheckForCurrentAnimStep())
            DoWarnCheck();

        if (ShouldDoPassFailCheckForCurrentAnimStep())
            DoPassFailCheck();
    }

    private void DoWarnCheck()
    {
        if (MovementIsInWarnThreshold())
            Warn();
    }

    private void DoPassFailCheck()
    {
        // The timer only grows on frames with a pass/fail check, and it carries over between steps
        // that check. Only a pass resets it.
        stillTimer += Time.deltaTime;
        // Pass is tested before fail, so on the frame the timer exceeds stillDuration, movement is
        // not tested.
        if (HasBeenStillForStillDuration())
        {
            stillTimer = 0;
            InitiatePass();
        }
        else if (MovementIsInFailThreshold())
            InitiateFail();
    }
    
    /// <summary>
    /// Runs on every frame that exceeds the warn threshold, not once per movement.
    /// </summary>
    private void Warn()
    {
        controller.WarningRed(0.2f);
        WarningVO.TriggerPlayMediumPriority();
    }

    private bool HasBeenStillForStillDuration()
    {
        return stillTimer > stillDuration;
    }

    private bool ShouldDoWarnCheckForCurrentAnimStep()
    {
        if (CurrentAnimStep == null)
            return false;
        return CurrentAnimStep.ShowWarnings;
    }

    private bool ShouldDoPassFailCheckForCurrentAnimStep()
    {
        if (CurrentAnimStep == null)
            return false;
        return CurrentAnimStep.DoPassFailCheck;
    }

    private void UpdateDirectionsIfNeeded()
    {
        if (CurrentAnimStep == null)
            return;

        if (CurrentAnimStep.UpdateDirections)
            UpdateDirections();
    }

    private bool MovementIsInWarnThreshold()
    {
        bool head = HeadThreshold.IsInWarnThreshold(HeadDirection_Current, HeadDirection_Previous);
        bool controller = ControllerThreshold.IsInWarnThreshold(ControllerDirection_Current, ControllerDirection_Previous);
        return head || controller;
    }

    private bool MovementIsInFailThreshold()
    {
        bool head = HeadThreshold.IsInFailThreshold(HeadDirection_Current, HeadDirection_Previous);
        bool controller = ControllerThreshold.IsInFailThreshold(ControllerDirection_Current, ControllerDirection_Previous);
        return head || controller;
    }


    private void DoPass()
    {
        StillnessLog("Passed!");
        
        // Entering the pass animator state turns checking back on. Whether anything is checked
        // then depends on the current anim step.
        DoChecks = true;
    }

    private void DoFail()
    {
        StillnessLog("Failed. You gunna die.");
        DoChecks = false;
    }

    private void InitiatePass()
    {
        StillnessLog("initiate pass");
        // Checking stays off from here until the animator reaches its pass state and calls back.
        DoChecks = false;
        TRexAnimator.SetTrigger("DoPass");
        TruckAnimator.SetTrigger("DoPass");
    }

    private void InitiateFail()
    {
        StillnessLog("initiate fail");
        // Checking stops and stays off, because DoFail also leaves DoChecks false.
        DoChecks = false;
        TRexAnimator.SetTrigger("DoFail");
        TruckAnimator.SetTrigger("DoFail");
    }

    public void StateEnded(StillnessTRexState FinalState)
    {
        // Attacking ends the level as failed and Wandering as succeeded. Any other end state is
        // ignored.
        switch (FinalState)
        {
            case (StillnessTRexState.Attacking):
                GameStateManager.GetCurrentState().OnFailState();
                break;
            case (StillnessTRexState.Wandering):
                GameStateManager.GetCurrentState().OnSucceedState();
                break;
            default:
                break;
        }
    }
    
    public void OnAnimatorEnterState_Pass()
    {
        DoPass();
    }

    public void OnAnimatorEnterState_Fail()
    {
        DoFail();
    }

    public void OnAnimatorEnterState_AnimStep(string animStepName)
    {
        // An unknown step name clears CurrentAnimStep, which switches off direction updates and
        // both checks.
        if (AnimStepsDict.ContainsKey(animStepName))
            CurrentAnimStep = AnimStepsDict[animStepName];
        else
            CurrentAnimStep = null;

        // This always refreshes the headings on a step change. The new step's first comparison
        // then uses the pose at step entry instead of one left over from a step that did no
        // updates.
        UpdateDirections();
        StillnessLog("AnimStep change: " + animStepName);
    }

    #region Logging
    private void StillnessLog(string s)
    {
        if (loggingOn)
            Debug.Log(s);
    }

    #endregion
}
