using UnityEngine;

/// <summary>
/// Input of the player's own vehicle: the mouse's horizontal movement in the editor, and the
/// controller node that the baton's orientation turns on the device.
/// </summary>
public class PlayerManualInput : ActorInput
{
    /// <summary>
    /// The mouse's horizontal axis as x, clamped to -1..1; y is always zero.
    /// </summary>
    public Vector2 GetMouseHorizontalVector()
    {
        return new Vector2(Mathf.Clamp(Input.GetAxis("Mouse X"), -1.0f, 1.0f), 0.0f);
    }

    /// <summary>
    /// Null while there is no game controller.
    /// </summary>
    public Transform GetControllerNode()
    {
        return GameController.GetControllerNode();
    }
}
