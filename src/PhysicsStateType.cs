/// <summary>
/// The keys under which an EntityPhysics registers its states. None (the default) means no state.
/// </summary>
public enum PhysicsStateType
{
    None = 0,

    TurretTerrorTrickyApproach,
    TurretTerrorSurpriseApproach,
    TurretTerrorGoToZone,
    TurretTerrorGoToPoint,
    TurretTerrorPounce,
    TurretTerrorWait,
    TurretTerrorGoDie,
    TurretTerrorDieImmediately,
    TurretTerrorOuterEdge,
    TurretTerrorGoToJumpPoint,

    TensionTrickyApproach,
    TensionSurpriseApproach,
    TensionGoToLane,
    TensionGoToZone,
    TensionGoToPoint,
    TensionGoToJumpPoint,
    TensionPounce,
    TensionWait,
    TensionGoDie,
    TensionDieImmediately,

    TensionAirGoToLoop,
    TensionAirOnLoop,
    TensionAirSwoopDown,
    TensionAirSwoopUp,
    TensionAirDead,

    GyroLockedOn
}
