/// <summary>
/// The kinds of dinosaur the waves spawn. Animation events pass these as ints.
/// </summary>
public enum WaveEnemyType
{
    Raptor,
    Compe,
    Ptero,
    TRex,
    IRex
}
