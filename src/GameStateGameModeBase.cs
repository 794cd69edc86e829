/*
 * Base class for game-mode states. On Start it runs three coroutines. Each one polls every frame
 * until something it needs exists (the GameController, the GameStateManager, or at least one
 * MasterAudio playlist controller), then disables stray cameras, registers this object as the
 * current state, or switches to menuPlaylist. Entering the state clears both outcome flags, sets
 * and refills player health, fades up from black, may show the stun baton, and invokes
 * EnterStateEvents. Once either outcome is recorded, CanFail and CanSucceed both return false.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public abstract class GameStateGameModeBase : GameStateBase
{
    private bool FailedState = false;
    private bool SucceededState = false;
    public AudioManager.MusicPlaylist menuPlaylist;
    public UnityEvent EnterStateEvents = new UnityEvent();

    private bool PlayerInvincible;

    [SerializeField] private int MaxPlayerHealth = 100;

    public bool GetPlayerInvincible() => PlayerInvincible;

    protected virtual void Start()
    {
        StartCoroutine(CameraCheck());
        StartCoroutine(RegisterState());

        StartCoroutine(StartPlaylist());
    }

    protected IEnumerator CameraCheck()
    {
        // IsVRCamera needs the GameController instance, so the camera sweep waits until it exists.
        while (!Singleton<GameController>.DoesExist())
        {
            yield return null;
        }

        // Disable all the stray cameras that mess with our level
        // Stray cameras can be enabled by the Unity3DImporter objects if there are stray cameras when the model is imported into the scene.
        Camera[] cameras = FindObjectsOfType<Camera>();
        foreach(Camera cam in cameras)
        {
            // Only VR cameras and cameras tagged UICamera stay on; every other camera in the scene
            // is disabled.
            if(!Singleton<GameController>.Instance.IsVRCamera(cam) && !cam.gameObject.CompareTag("UICamera"))
            {
                cam.enabled = false;
            }
        }
    }

    protected IEnumerator RegisterState()
    {
        // ChangeState silently does nothing when no manager exists, so registration waits for it
        // first.
        while (!Singleton<GameStateManager>.DoesExist())
        {
            yield return null;
        }

        GameStateManager.ChangeState(this);
    }


    public override void OnEnterState()
    {
        FailedState = false;
        SucceededState = false;

        JWGameController.GetHealth().SetMaxHealth(MaxPlayerHealth);
        JWGameController.GetHealth().Reset();

        StartCoroutine(FadeUpRoutine());

        // The stun baton is only touched when a GameController exists.
        if(Singleton<GameController>.DoesExist())
        {
            JWGameController.GetActiveStunBaton().ShowAndActivate();
        }

        EnterStateEvents.Invoke();
    }

    public override bool CanFail()
    {
        return !FailedState && !SucceededState;
    }

    public override void OnFailState()
    {
        base.OnFailState();
        FailedState = true;
    }

    public override bool CanSucceed()
    {
        // Don't succeed if we're failed, already succeeded or if we're an endless level
        return !SucceededState && !FailedState && !IsEndless();
    }

    public override void OnSucceedState()
    {
        base.OnSucceedState();
        SucceededState = true;
    }

    protected IEnumerator StartPlaylist()
    {
        while (DarkTonic.MasterAudio.PlaylistController.Instances.Count == 0)
        {
            yield return null;
        }

        AudioManager.SwitchPlaylist(menuPlaylist);
    }

    private IEnumerator FadeUpRoutine()
    {
        // The screen is forced fully black first, so the two-second fade always starts from black.
        // Pausing is only allowed once the fade has finished.
        GameController.GetBlackFader().SetBlack(true);
        GameController.GetBlackFader().DisableLoadText();

        // Fade up
        yield return GameController.GetBlackFader().FadeToBlack(false, 2.0f);
        PauseController.AllowPause(true);
    }
}
