/// <summary>
/// How ChaseScenario lays out its tiles in the editor. None is play: the tiles are laid out at run
/// time.
/// </summary>
public enum ChaseScenarioEditorState
{
    None = 0,
    Lighting,
    Design,
    Save
}
