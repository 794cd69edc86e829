/*
 * Finds the ALPSController's left and right eye cameras at Start, saves the left camera's far clip
 * and raises both to 100000 units until ResetFarClip puts them back.
 */
using UnityEngine;

public class FarClipExtender : MonoBehaviour
{
    private ALPSController camera_controller;

    private float oldFarClip;

    private Camera[] cameras = new Camera[2];

    private void Start()
    {
        this.camera_controller = UnityEngine.Object.FindObjectOfType<ALPSController>();
        this.cameras[0] = this.camera_controller.cameraLeft.GetComponent<Camera>();
        this.cameras[1] = this.camera_controller.cameraRight.GetComponent<Camera>();
        this.oldFarClip = this.cameras[0].farClipPlane;
        this.cameras[0].farClipPlane = 100000f;
        this.cameras[1].farClipPlane = 100000f;
    }

    public void ResetFarClip()
    {
        // Both eyes get the value read from the left camera alone.
        this.cameras[0].farClipPlane = this.oldFarClip;
        this.cameras[1].farClipPlane = this.oldFarClip;
    }
}
