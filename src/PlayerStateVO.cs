using UnityEngine;

/// <summary>
/// The narrator's remarks on how the player handles the stun baton.
/// </summary>
public class PlayerStateVO : Singleton<PlayerStateVO>
{
    [SerializeField] private string RapidRechargeVO;
    [SerializeField] private string UnchargedOrbFailVO;

    public void PlayRapidRechargeVO()
    {
        Singleton<VOManager>.Instance.PlayLine(RapidRechargeVO);
    }

    public void PlayUnchargedOrbFailVO()
    {
        Singleton<VOManager>.Instance.PlayLine(UnchargedOrbFailVO);
    }
}
