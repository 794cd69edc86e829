using System.Collections;
using UnityEngine;

/// <summary>
/// Full-view overlay in front of the eyes. Fades run on unscaled time and return a Coroutine that
/// callers may yield; a new fade replaces the one running, which then ends where it stands.
/// </summary>
public class BlackFader : MonoBehaviour
{
    [SerializeField] private Renderer FadeRenderer;
    [SerializeField] private TextMesh LoadText;

    private int ActiveFade;

    private Color GetColor()
    {
        return FadeRenderer.material.color;
    }

    private void SetColor(Color InColor)
    {
        FadeRenderer.material.color = InColor;
        FadeRenderer.enabled = InColor.a > 0.0f;
    }

    private void StopFade()
    {
        ActiveFade++;
    }

    /// <summary>
    /// Instantly fully black, or instantly clear.
    /// </summary>
    public void SetBlack(bool InBlack)
    {
        StopFade();
        SetColor(InBlack ? Color.black : Color.black.SetA(0.0f));
    }

    /// <summary>
    /// True fades from the current colour to black; false fades the current colour to clear.
    /// </summary>
    public Coroutine FadeToBlack(bool InToBlack, float InSeconds)
    {
        Color Target = InToBlack ? Color.black : GetColor().SetA(0.0f);
        return FadeUpToColor(InSeconds, Target);
    }

    public Coroutine FadeUpToColor(float InSeconds, Color InColor)
    {
        StopFade();
        return StartCoroutine(FadeRoutine(GetColor(), InColor, InSeconds, ActiveFade));
    }

    /// <summary>
    /// Ends early, so whoever waits on it goes on, once a newer fade has replaced it.
    /// </summary>
    private IEnumerator FadeRoutine(Color InFrom, Color InTo, float InSeconds, int InFade)
    {
        float Timer = 0.0f;
        while (Timer < InSeconds)
        {
            SetColor(Color.Lerp(InFrom, InTo, Timer / InSeconds));
            yield return null;
            if (InFade != ActiveFade)
            {
                yield break;
            }
            Timer += Time.unscaledDeltaTime;
        }

        SetColor(InTo);
    }

    public void EnableLoadText(Color InColor)
    {
        LoadText.color = InColor;
        LoadText.gameObject.SetActive(true);
    }

    public void DisableLoadText()
    {
        LoadText.gameObject.SetActive(false);
    }
}
