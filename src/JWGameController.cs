/*
 * Game-specific GameController that reaches the shared GameController singleton through static
 * accessors. It creates the stun baton from a prefab when none is live and caches the PlayerHealth
 * component on first request. The home button toggles pause. ShowHurt plays a hurt sound, a red
 * screen pulse and a slash, but only when the current game state allows failure and no pulse is
 * already running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class JWGameController : GameController
{
	public enum LocalizationSettings
	{
		English,
		French,
		German,
		Spanish
	};

	public static string MainMenuScene								= "MainMenu";
	public static string GyrosphereScene							= "Gyrosphere";

	[SerializeField]
	private LocalizationSettings				DebugLocation;
	private List<Slottable>						BatonSlottables									= new List<Slottable>();
	[SerializeField]
	private string[]							PlayerHurtSoundGroups;
	private Coroutine							ActivePulseRedRoutine;
	[SerializeField]
	private StunBaton							StunBatonPrefab											= null;
	private StunBaton							ActiveStunBaton											= null;
	private PlayerHealth						MyHealth;

	protected override void Awake()
	{
		base.Awake();
	}

	// Access game controller via SingletonEXISTS check
	public static JWGameController GetInstance()
	{
		// Returns null when the singleton is a GameController of another type.
		return Singleton<GameController>.Instance as JWGameController;
	}

	public static List<Slottable> GetBatonSlottables()
	{
		if(Singleton<GameController>.DoesExist())
		{
			return GetInstance().BatonSlottables;
		}

		return null;
	}

	public static StunBaton GetActiveStunBaton()
	{
		if (Singleton<GameController>.DoesExist() == true)
		{
			// The bool conversion of UnityEngine.Object treats a destroyed baton as missing, so a
			// new one is instantiated from the prefab.
			if (GetInstance().ActiveStunBaton == false)
			{
				GetInstance().ActiveStunBaton = Instantiate(GetInstance().StunBatonPrefab);
			}

			return GetInstance().ActiveStunBaton;
		}

		return null;
	}

	public static PlayerHealth GetHealth()
	{
		if (Singleton<GameController>.DoesExist() == true)
		{
			if (GetInstance().MyHealth == false)
			{
				GetInstance().MyHealth = Singleton<GameController>.Instance.GetComponent<PlayerHealth>();
			}

			return GetInstance().MyHealth;
		}

		return null;
	}

	protected override void Start()
	{
		base.Start();

		// Creating the baton at Start means radio sounds already have it to follow.
		GetActiveStunBaton();
	}

	protected override void HomeButtonPressed()
	{
		PauseController.TogglePause();
	}

	public void ClearShowHurt()
	{
		if(ActivePulseRedRoutine != null)
		{
			StopCoroutine(ActivePulseRedRoutine);
			ActivePulseRedRoutine	= null;
		}
	}

	public void ShowHurt(int HurtAmount)
	{
		// While a pulse is running, further hurt calls are dropped entirely: no sound, no pulse
		// and no slash.
		if(ActivePulseRedRoutine == null)
		{
			GameStateBase CurrentState					= GameStateManager.GetCurrentState();

			if(CurrentState != null && CurrentState.CanFail())
			{
				// HurtAmount indexes PlayerHurtSoundGroups, so it must be within that array's
				// length; the same value sets the slash.
				AudioManager.PlaySound(PlayerHurtSoundGroups[HurtAmount], GetAlpsHead());
				ActivePulseRedRoutine							= StartCoroutine(PulseRedRoutine((0.4f)));

				//Show Blood
				Singleton<SlashSpawner>.Instance.SpawnSlash(HurtAmount);
			}
		}
	}

	private IEnumerator PulseRedRoutine(float alpha)
	{
		// Fades to a red tint of the given alpha (0.4 from ShowHurt) over 0.05 s, holds 0.1 s,
		// then calls FadeToBlack(false, 0.4), about 0.55 s in all.
		yield return GetBlackFader().FadeUpToColor(0.05f, new Color(112f/255f, 15f/255f, 15f/255f, alpha));
		yield return new WaitForSeconds(0.1f);
		yield return GetBlackFader().FadeToBlack(false, 0.4f);
		// Clearing the handle here is what allows the next ShowHurt to start a pulse.
		ActivePulseRedRoutine							= null;
	}
}
