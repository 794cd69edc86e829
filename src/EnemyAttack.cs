/*
 * Applies one enemy hit to the player when ShowHurtPlayer is called, unless PreventAttack has
 * armed a one-shot skip. Damage is a random integer from the serialized range, applied only when
 * the player is not invincible, the level can fail and the player is alive. A survived hit plays
 * haptics and the hurt effect, and a fatal one clears the hurt effect and enters the fail state.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class EnemyAttack : MonoBehaviour 
{
	public enum HurtLevel { Mild, Severe, Dead }

	public delegate void OnAttackDelegate();
	public OnAttackDelegate OnAttack;

    [SerializeField] private int MinDamagePerHit;
    [SerializeField] private int MaxDamagePerHit;
	[SerializeField] private HurtLevel HurtAmount;
	[SerializeField] private HapticFeedbackID HapticID;

	private bool PreventNextAttack;

    public void PreventAttack()
    {
        PreventNextAttack = true;
    }

	public void ShowHurtPlayer()
	{
		if (PreventNextAttack)
		{
			PreventNextAttack = false;
			return;
		}

		GameStateBase game = GameStateManager.GetCurrentState();
		var gameMode = game as GameStateGameModeBase;
		if (!gameMode.GetPlayerInvincible())
		{
			var LevelGame = game as GameStateDemoLevel;
			PlayerHealth health = JWGameController.GetHealth();
            if (LevelGame.CanFail() && health.IsAlive())
            {
				// The integer overload excludes the maximum: Min 5 and Max 10 give 5 to 9, and
				// equal values return Min.
				int realDamage = Random.Range( MinDamagePerHit, MaxDamagePerHit );
                health.Change(-realDamage);

				JWGameController controller = JWGameController.GetInstance();
				if (controller != null)
				{
					if (health.IsAlive())
					{
						Haptics.PlayHaptic( HapticID );
						//show hurt
						controller.ShowHurt((int)HurtAmount);
					}
					else
					{
						controller.ClearShowHurt();
						game.OnFailState();
					}
				}
			}
		}

        // OnAttack still fires when damage was skipped for invincibility, but not when the attack
        // was prevented.
        if (OnAttack != null)
        {
            OnAttack();
        }
    }
}
