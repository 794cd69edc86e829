/*
 * Drives the light's intensity along sin(2t), repeating every π seconds.
 */
using UnityEngine;

public class LightBlink : MonoBehaviour {

    private Light lt;

    private void Start()
    {
        lt = GetComponent<Light>();
    }

    private void Update()
    {
        lt.intensity = Mathf.Sin(2f * Time.time);
    }
}
