/// <summary>
/// Which end of a swoop an endpoint pins: where the flyer enters it or where it leaves.
/// </summary>
[System.Serializable]
public enum SwoopEndpointType
{
    Entrance,
    Exit
}
