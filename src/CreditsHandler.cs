/*
 * Places the credits in front of the lead camera. On a primary or secondary button press, or when
 * the display finishes, it fades to black and loads MainMenu.
 */
using UnityEngine;
using System.Collections;

public class CreditsHandler : MonoBehaviour
{
  [SerializeField]
  private CreditsDisplay Credits;

  private Coroutine EndRoutine;

  [SerializeField]
  private float CreditsForwardPosition = 6.0f;

  [SerializeField]
  private float CreditsEndFadeTime = 1.0f;

  private void Awake()
  {
    InputEvents.PrimaryButtonPressed += EndCredits;
    InputEvents.SecondaryButtonPressed += EndCredits;

    Credits.OnCreditsWereFinished += EndCredits;
  }

  private void OnDestroy()
  {
    InputEvents.PrimaryButtonPressed -= EndCredits;
    InputEvents.SecondaryButtonPressed -= EndCredits;

    Credits.OnCreditsWereFinished -= EndCredits;
  }

  public void EnableCredits()
  {
    Transform PlayerTransform = GameController.GetLeadCamera().transform;
    Vector3 Position = PlayerTransform.position + (PlayerTransform.forward * CreditsForwardPosition);
    // Using the camera's height keeps the panel level even when the camera looks up or down;
    // LookAt then turns it toward the player.
    Position.y = PlayerTransform.transform.position.y;
    this.transform.position = Position;
    this.transform.LookAt(PlayerTransform);

    this.Credits.gameObject.SetActive(true);
  }

  public void EndCredits()
  {
    // Only the first call starts the routine, so repeated finish events and button presses cannot
    // restart the fade.
    if (this.EndRoutine == null)
    {
      EndRoutine = StartCoroutine(EndCreditsRoutine());
    }
  }

  private IEnumerator EndCreditsRoutine()
  {
    PauseController.AllowPause(false);
    GameController.GetBlackFader().FadeToBlack(true, CreditsEndFadeTime);
    yield return new WaitForSeconds(CreditsEndFadeTime);
    GameController.GetBlackFader().EnableLoadText(Color.white);
    yield return 0;
    GameController.GameLoadScene("MainMenu");
  }
}
