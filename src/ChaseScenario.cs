/*
 * Runs a chase built from a list of stage scenes. Once the multi-scene loader finishes, it pairs
 * each gameplay tile with an environment tile, places the first ones, parks the rest far below,
 * and merges every stage's spawn points into one z-sorted array. Callers pull path nodes one at a
 * time through AdvancePath, which snaps the next tiles onto the end of the current ones as each
 * stage's path runs out. Reaching the end of the last stage, or completing enough boss fights,
 * starts a single success sequence of fade, teardown, haptic and audio, after which the game state
 * is told it succeeded; endless chases never succeed. The same tile lookup also lays tiles out for
 * the editor lighting, design and save states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChaseScenario : Singleton<ChaseScenario>
{
    [SerializeField] private ChaseScenarioEditorState _EditorState;
    /// <summary>
    /// Stage index the design state centres on; SetEditorDesignFocus writes it together with the
    /// play override flag, and both are only stored and exposed here.
    /// </summary>
    [SerializeField] private int _EditorDesignFocus;
    [SerializeField] private bool _EditorDesignPlayOverride;

    /// <summary>
    /// When set, success starts once BossFightsCompleted reaches SuccessBossFightCount; see
    /// CanSucceedFromBossFights.
    /// </summary>
    [SerializeField] private bool SuccessOnLastBossFight;
    [SerializeField] private int SuccessBossFightCount = 1;
    [SerializeField] private bool SuccessPlayAudio = true;
    /// <summary>
    /// Group name passed to AudioManager.PlayRadioSound when the success sequence plays its sound.
    /// </summary>
    [SerializeField] private string SuccessAudioGroup = "SFX_Jeep Crash";
    [SerializeField] private bool SuccessFadeOut = true;
    [SerializeField] private float SuccessFadeTime = 1.0f;
    [SerializeField] private Color SuccessFadeColor = Color.black;
    [SerializeField] private bool SuccessPlayHaptic;
    [SerializeField] private HapticFeedbackID SuccessHapticID;

    /// <summary>
    /// Counts boss fights reported through OnBossFightCompleted; this class never resets it.
    /// </summary>
    private int BossFightsCompleted;
    /// <summary>
    /// Set by the sound's finished callback, or directly when no sound plays, to release the wait
    /// in SuccessRoutine.
    /// </summary>
    private bool SuccessAudioFinished;
    /// <summary>
    /// Together with CanSucceed, this makes the success sequence start at most once: the handle is
    /// never cleared and CanSucceed is never set back to true.
    /// </summary>
    private Coroutine ActiveSuccessRoutine;
    private bool CanSucceed = true;

    [Tooltip("Scenario is endless and can only be failed, showing a leaderboard and score at the end")]
    [SerializeField] private bool Endless;

    /// <summary>
    /// Gameplay scene names in chase order. Each must contain an underscore, because
    /// FillScenarioLists builds the environment scene name from the first two underscore-separated
    /// parts.
    /// </summary>
    [SerializeField] private List<string> Stages = new List<string>();
    /// <summary>
    /// Spawn points of all stages, offset end to end and sorted by z so FindNearestSpawnPoint can
    /// binary-search them; null until initialization builds it.
    /// </summary>
    private ScenarioSpawnPoint[] SpawnPoints;
    private MultiSceneLoader _Loader;
    private bool _Initialized;
    /// <summary>
    /// Index into StageOrder and EnvironmentOrder. It equals Stages.Count once the last stage is
    /// passed, and there the Current properties return null.
    /// </summary>
    private int StageIndex;
    /// <summary>
    /// Next node to read from the current stage's path; it wraps to zero when that path is used up.
    /// </summary>
    private int PathIndex;
    /// <summary>
    /// One entry per Stages name, in the same order, and possibly null; entry i of both lists
    /// belongs to the same stage.
    /// </summary>
    private List<GameplayTile> StageOrder;
    private List<EnvironmentTile> EnvironmentOrder;

    public ChaseScenarioEditorState EditorState { get { return _EditorState; } }
    public int EditorDesignFocus { get { return _EditorDesignFocus; } }
    public bool EditorDesignPlayOverride { get { return _EditorDesignPlayOverride; } }

    private MultiSceneLoader Loader
    {
        get
        {
            // Fetched lazily from the same GameObject, so a MultiSceneLoader must sit next to this
            // component.
            if (_Loader == null)
            {
                _Loader = GetComponent<MultiSceneLoader>();
            }
            return _Loader;
        }
    }
    public bool Initialized { get { return _Initialized; } }

    private void BeginSuccessRoutine()
    {
        // Endless chases end only by failing, so they never run the success sequence.
        if (Endless) { return; }
        if (ActiveSuccessRoutine == null && CanSucceed)
        {
            ActiveSuccessRoutine = StartCoroutine(SuccessRoutine());
            CanSucceed = false;
        }
    }

    public void OnSuccessAudioFinished()
    {
        SuccessAudioFinished = true;
    }

    private IEnumerator SuccessRoutine()
    {
        // Fade out
        if (SuccessFadeOut)
        {
            var Fader = GameController.GetBlackFader();
            var FadeCoroutine = Fader.FadeUpToColor(SuccessFadeTime, SuccessFadeColor);
            // Yielding the value the fader returns lets the fade run before the tiles and enemies
            // are hidden.
            yield return FadeCoroutine;
        }

        // End game
        EndGameplay();

        // Handle haptics
        if (SuccessPlayHaptic)
        {
            Haptics.PlayHaptic(SuccessHapticID);
        }

        // Handle audio
        if (SuccessPlayAudio)
        {
            var Result = AudioManager.PlayRadioSound(SuccessAudioGroup);
            if (Result != null && Result.ActingVariation != null)
            {
                // The callback only sets a flag; the WaitUntil below polls that flag once per
                // frame.
                Result.ActingVariation.SoundFinished += OnSuccessAudioFinished;
            }
            else
            {
                // No sound plays, so there is nothing to wait for.
                SuccessAudioFinished = true;
            }

            yield return new WaitUntil(() => { return SuccessAudioFinished; });
        }

        // Go to success state
        var GameState = GameStateManager.GetCurrentState();
        // Reached only after the fade, teardown, haptic and any success sound have finished.
        GameState.OnSucceedState();
    }

    private void BossFightCompleted()
    {
        BossFightsCompleted++;
        if (CanSucceedFromBossFights())
        {
            BeginSuccessRoutine();
        }
    }

    private bool CanSucceedFromBossFights()
    {
        // Example: with SuccessBossFightCount 2, the first completion gives 1 < 2 and returns
        // false, and the second gives 2 and returns true. With SuccessOnLastBossFight off, it is
        // always false.
        return SuccessOnLastBossFight && !(BossFightsCompleted < SuccessBossFightCount);
    }

    public static void OnBossFightCompleted()
    {
        // These static entry points forward to Instance, so a ChaseScenario must exist when they
        // are called.
        Instance.BossFightCompleted();
    }

    public static void OnSucceedState()
    {
        Instance.BeginSuccessRoutine();
    }

    private GameplayTile CurrentStage
    {
        get
        {
            // Indices that are out of range or not yet cached give null instead of throwing; the
            // Next variants do the same for StageIndex + 1.
            if (StageOrder == null || StageIndex < 0 || StageIndex >= StageOrder.Count)
            {
                return null;
            }
            return StageOrder[StageIndex];
        }
    }

    private EnvironmentTile CurrentEnvironment
    {
        get
        {
            if (EnvironmentOrder == null || StageIndex < 0 || StageIndex >= EnvironmentOrder.Count)
            {
                return null;
            }
            return EnvironmentOrder[StageIndex];
        }
    }

    private GameplayTile NextStage
    {
        get
        {
            int NextIndex = StageIndex + 1;
            if (StageOrder == null || NextIndex < 0 || NextIndex >= StageOrder.Count)
            {
                return null;
            }
            return StageOrder[NextIndex];
        }
    }

    private EnvironmentTile NextEnvironment
    {
        get
        {
            int NextIndex = StageIndex + 1;
            if (EnvironmentOrder == null || NextIndex < 0 || NextIndex >= EnvironmentOrder.Count)
            {
                return null;
            }
            return EnvironmentOrder[NextIndex];
        }
    }

    public List<string> GetAvailableStages()
    {
        var AllScenes = Loader.GetAllScenes();
        // Without the base scene among the loader's scenes, no stage is offered.
        if (!AllScenes.Contains("JeepChase_Base"))
        {
            return new List<string>(0);
        }

        var EnvironmentScenes = GetScenesWithRootComponent<EnvironmentTile>(AllScenes);
        var GameplayScenes = GetScenesWithRootComponent<GameplayTile>(AllScenes);
        for (int i = 0; i < EnvironmentScenes.Count; ++i)
        {
            // An environment scene such as JeepChase_River_E becomes the prefix JeepChase_River_;
            // a name with fewer than three parts gives JeepChase__.
            var Split = EnvironmentScenes[i].Split('_');
            var Stage = Split.Length > 2 ? Split[1] : string.Empty;
            EnvironmentScenes[i] = string.Format("JeepChase_{0}_", Stage);
        }

        // Keeps each gameplay scene whose name contains some environment prefix, e.g.
        // JeepChase_River_01 matches JeepChase_River_. The break adds a scene once even when
        // several prefixes match, and the result keeps the sorted gameplay order.
        var PairedStages = new List<string>(GameplayScenes.Count);
        for (int i = 0; i < GameplayScenes.Count; ++i)
        {
            for (int j = 0; j < EnvironmentScenes.Count; ++j)
            {
                var Gameplay = GameplayScenes[i];
                var Env = EnvironmentScenes[j];
                if (Gameplay.Contains(Env))
                {
                    PairedStages.Add(Gameplay);
                    break;
                }
            }
        }
        return PairedStages;
    }

    public List<string> GetScenesWithRootComponent<T>() where T : MonoBehaviour
    {
        var AllScenes = Loader.GetAllScenes();
        return GetScenesWithRootComponent<T>(AllScenes);
    }

    public List<string> GetScenesWithRootComponent<T>(List<string> sceneNames) where T : MonoBehaviour
    {
        // Returns the loaded scenes that have at least one root object carrying T; unloaded scenes
        // and scenes without a match are dropped.
        var ValidScenes = new List<string>(sceneNames.Count);
        var RootObjects = new List<GameObject>();
        for (int i = 0; i < sceneNames.Count; ++i)
        {
            var Scene = SceneManager.GetSceneByName(sceneNames[i]);
            if (Scene.isLoaded)
            {
                // One root list is reused across all scenes instead of allocating a new one per
                // scene.
                Scene.GetRootGameObjects(RootObjects);
                for (int j = 0; j < Scene.rootCount; ++j)
                {
                    // Consume until there is nothing else to read from
                    var RootObject = RootObjects[j];
                    // A null slot ends the scan of this scene's roots.
                    if (RootObject == null)
                    {
                        break;
                    }

                    T Comp = RootObject.GetComponent<T>();
                    if (Comp != null)
                    {
                        ValidScenes.Add(sceneNames[i]);
                        break;
                    }
                }
            }
        }
        // Sorted with the default string comparer, so callers get the names in alphabetical order.
        ValidScenes.Sort();
        return ValidScenes;
    }

    public List<T> GetRootComponentFromScenes<T>() where T : MonoBehaviour
    {
        var AllScenes = Loader.GetAllScenes();
        return GetRootComponentFromScenes<T>(AllScenes);
    }

    public List<T> GetRootComponentFromScenes<T>(List<string> sceneNames) where T : MonoBehaviour
    {
        // Unlike GetScenesWithRootComponent, this adds one entry per requested name, in the same
        // order, with null where the scene is unloaded or no root carries T. FillScenarioLists
        // relies on this alignment.
        var ValidComponents = new List<T>(sceneNames.Count);
        var RootObjects = new List<GameObject>();
        for (int i = 0; i < sceneNames.Count; ++i)
        {
            T Component = null;
            var Scene = SceneManager.GetSceneByName(sceneNames[i]);
            if (Scene.isLoaded)
            {
                Scene.GetRootGameObjects(RootObjects);
                // Only the first matching root of each scene is kept.
                for (int j = 0; j < Scene.rootCount; ++j)
                {
                    Component = RootObjects[j].GetComponent<T>();
                    if (Component != null)
                    {
                        break;
                    }
                }
            }
            ValidComponents.Add(Component);
        }
        return ValidComponents;
    }

    public List<T> GetRootComponentsFromScene<T>(string sceneName) where T : MonoBehaviour
    {
        var Scene = SceneManager.GetSceneByName(sceneName);
        return GetRootComponentsFromScene<T>(Scene);
    }

    /// <summary>
    /// Collects the T of every root object in root order, not just the first; an unloaded scene
    /// gives an empty list.
    /// </summary>
    public List<T> GetRootComponentsFromScene<T>(Scene scene) where T : MonoBehaviour
    {
        var ValidComponents = new List<T>();
        if (scene.isLoaded)
        {
            var RootObjects = scene.GetRootGameObjects();
            for (int j = 0; j < scene.rootCount; ++j)
            {
                var Comp = RootObjects[j].GetComponent<T>();
                if (Comp != null)
                {
                    ValidComponents.Add(Comp);
                }
            }
        }

        return ValidComponents;
    }

    public Transform AdvancePath()
    {
        // We have reached the end of the chase
        if (StageIndex == Stages.Count)
        {
            // Do something other than repeating path if we can
            if (CanSucceed)
            {
                BeginSuccessRoutine();
            }

            return null;
        }

        Transform PathNode = null;

        // We just started a chase
        if (StageIndex == 0 && PathIndex == 0)
        {
            PathIndex = CurrentStage.InitialIndex;
        }

        // Example: a four-node path starting at InitialIndex 2 returns nodes 2 and 3. After node
        // 3, PathIndex wraps to 0 and AdvanceStage runs, so the next call returns node 0 of the
        // following stage.
        PathNode = CurrentStage.Path[PathIndex];
        PathIndex = (PathIndex + 1) % CurrentStage.Path.Count;

        // Advance the stage
        if (PathIndex == 0)
        {
            AdvanceStage();
        }

        return PathNode;
    }

    private void AdvanceStage()
    {
        // If there is another stage to jump to
        if (NextStage != null && NextEnvironment != null)
        {
            // Attach tile to the end of the current one
            NextStage.Snap(SnapSelection.Start, CurrentStage, SnapSelection.End);
            NextStage.gameObject.SetActive(true);

            // Bring new environment orientated from the current tile
            NextEnvironment.Snap(SnapSelection.Start, CurrentEnvironment, SnapSelection.End);
            NextEnvironment.Activate();
        }

        StageIndex++;
    }

    /// <summary>
    /// Fills Buffer with spawn points whose z lies between Min and Max, scanning from the index
    /// found for Min to the index found for Max. It stops when Buffer is full and returns how many
    /// points were written. SpawnPoints must already be built by initialization.
    /// </summary>
    public int GetSpawnPointsInRange(ScenarioSpawnPoint[] Buffer, float Min, float Max)
    {
        // Swap
        if (Max < Min)
        {
            float Swap = Min;
            Min = Max;
            Max = Swap;
        }

        int Length = 0;
        int Start = FindNearestSpawnPoint(Min);
        int End = FindNearestSpawnPoint(Max);
        // The index search is approximate, so each candidate is still checked against the range.
        for (int i = Start; i <= End && Length < Buffer.Length; ++i)
        {
            var SpawnPoint = SpawnPoints[i];
            var Position = SpawnPoint.Position;
            if (Position.z >= Min && Position.z <= Max)
            {
                Buffer[Length] = SpawnPoint;
                Length++;
            }
        }
        return Length;
    }

    /// <summary>
    /// Binary search over the z-sorted SpawnPoints that returns an exact match, or else the index
    /// where the search closed. Example with z values 0, 10, 20, 30, 40 and Value 25: Middle 2 (z
    /// 20) moves Left to 3, Middle 3 (z 30) moves Right to 2, and the loop ends returning 2.
    /// </summary>
    private int FindNearestSpawnPoint(float Value)
    {
        int Left = 0;
        int Middle = SpawnPoints.Length / 2;
        int Right = SpawnPoints.Length - 1;
        while (Left < Right)
        {
            var NodeAt = SpawnPoints[Middle];
            float Compare = NodeAt.Position.z;

            if (Compare < Value)
            {
                Left = Middle + 1;
            }
            else if (Compare > Value)
            {
                Right = Middle - 1;
            }
            else
            {
                return Middle;
            }

            Middle = (Left + Right) / 2;
        }

        return Middle;
    }

    /// <summary>
    /// Orders spawn points by ascending z and returns -1, 0 or 1; other axes are ignored, so points
    /// that share a z compare equal.
    /// </summary>
    private class VectorZsortComparer : IComparer<ScenarioSpawnPoint>
    {
        public int Compare(ScenarioSpawnPoint InLeft, ScenarioSpawnPoint InRight)
        {
            Vector3 Left = InLeft.Position;
            Vector3 Right = InRight.Position;
            if (Left.z != Right.z)
            {
                return (int)Mathf.Sign(Left.z - Right.z);
            }
            return 0;
        }
    }

    private void Start()
    {
        // Initialization waits on scene loading, so it runs as a coroutine; Initialized stays
        // false until it completes.
        StartCoroutine(InitializationRoutine());
    }

    /// <summary>
    /// Hides every gameplay tile named in Stages and every Enemy that FindObjectsOfType returns;
    /// environment tiles stay visible.
    /// </summary>
    public void EndGameplay()
    {
        List<GameplayTile> gameplayTiles;
        List<EnvironmentTile> environmentTiles;
        // The lists are rebuilt from the scenes rather than read from StageOrder, so this does not
        // depend on initialization having cached them.
        FillScenarioLists(out gameplayTiles, out environmentTiles);

        for (int i = 0; i < gameplayTiles.Count; ++i)
        {
            var Go = gameplayTiles[i].gameObject;
            Go.SetActive(false);
        }

        var Enemies = FindObjectsOfType<Enemy>();
        for (int i = 0; i < Enemies.Length; ++i)
        {
            var Go = Enemies[i].gameObject;
            Go.SetActive(false);
        }
    }

    private void FillScenarioLists(out List<GameplayTile> stages, out List<EnvironmentTile> environments)
    {
        var EnvironmentNames = new List<string>(Stages.Count);
        for (int i = 0; i < Stages.Count; ++i)
        {
            // Strip back
            var Split = Stages[i].Split('_');
            // Example: stage JeepChase_River_01 maps to environment scene JeepChase_River_E.
            var StageEnvName = string.Format("{0}_{1}_E", Split[0], Split[1]);
            EnvironmentNames.Add(StageEnvName);
        }

        stages = GetRootComponentFromScenes<GameplayTile>(Stages);
        environments = GetRootComponentFromScenes<EnvironmentTile>(EnvironmentNames);
    }

    private IEnumerator InitializationRoutine()
    {
        // Wait until scenes are loaded
        yield return new WaitUntil(() => { return Loader.FinishedLoading; });

        // Register scoring
        var GameState = GameStateManager.GetCurrentState();
        if (GameState != null)
        {
            // The scoring type is registered before the tiles are set up; an endless chase scores
            // and files its leaderboard as JeepChase.
            EndlessType EndlessType = Endless ? EndlessType.JeepChase : EndlessType.None;
            GameState.SetEndlessType(EndlessType);
            EndlessScoreManager.Instance.StartScoring(EndlessType);
        }

        // Cache Tiles
        FillScenarioLists(out StageOrder, out EnvironmentOrder);

        // Disable everything as the first step
        for (int i = 0; i < EnvironmentOrder.Count; ++i)
        {
            var Environment = EnvironmentOrder[i];
            Environment.Deactivate();
        }

        // Initialize Environment and Gameplay Tiles
        InitializeTiles();

        // Initialize Spawn Points
        InitializeSpawnPoints();

        // Set last, so a true Initialized means tiles are placed and spawn points exist.
        _Initialized = true;
        yield break;
    }

    /// <summary>
    /// Places the first stage and its environment, puts one other environment behind the start, and
    /// parks every other tile inactive 1000 units down. The Used lists stop a tile shared by
    /// several stages from being handled twice.
    /// </summary>
    private void InitializeTiles()
    {
        var UsedStages = new List<GameplayTile>();
        var UsedEnvironment = new List<EnvironmentTile>();

        // Place the current one
        CurrentStage.Snap(SnapSelection.Start);
        CurrentEnvironment.Snap(SnapSelection.Start);
        CurrentEnvironment.Activate();
        UsedStages.Add(CurrentStage);
        UsedEnvironment.Add(CurrentEnvironment);

        // Find the previous environment and place it
        for (int i = StageOrder.Count - 1; i > 0; --i)
        {
            var PreviousEnvironment = EnvironmentOrder[i];
            if (PreviousEnvironment != CurrentEnvironment)
            {
                PreviousEnvironment.Snap(SnapSelection.End, CurrentEnvironment, SnapSelection.Start);
                PreviousEnvironment.Activate();
                UsedEnvironment.Add(PreviousEnvironment);
                break;
            }
        }

        // Hide everything else not already in myspace
        var StartPosition = Vector3.down * 1000.0f;
        // The current stage's gameplay tile stays active; AdvanceStage activates each later one as
        // the chase reaches it.
        for (int i = 0; i < Stages.Count; ++i)
        {
            var EnvTile = EnvironmentOrder[i];
            var StageTile = StageOrder[i];

            if (!UsedEnvironment.Contains(EnvTile))
            {
                EnvTile.gameObject.SetActive(false);
                EnvTile.Snap(SnapSelection.Start, StartPosition);
                UsedEnvironment.Add(EnvTile);
            }

            if (!UsedStages.Contains(StageTile))
            {
                StageTile.gameObject.SetActive(false);
                StageTile.Snap(SnapSelection.Start, StartPosition);
                UsedStages.Add(StageTile);
            }
        }
    }

    /// <summary>
    /// Works in two passes: first it counts points to size the array, then each tile writes its
    /// points at WriteHead, shifted by the accumulated offset.
    /// </summary>
    private void InitializeSpawnPoints()
    {
        int SpawnPointCount = 0;
        for (int i = 0; i < StageOrder.Count; ++i)
        {
            var GameplayTile = StageOrder[i];
            SpawnPointCount += GameplayTile.SpawnPointCount;
        }

        int WriteHead = 0;
        Vector3 Offset = Vector3.zero;
        SpawnPoints = new ScenarioSpawnPoint[SpawnPointCount];
        for (int i = 0; i < StageOrder.Count; ++i)
        {
            var GameplayTile = StageOrder[i];
            GameplayTile.FillSpawnPoints(Offset, SpawnPoints, WriteHead);
            WriteHead += GameplayTile.SpawnPointCount;

            // Update offset so the next stage can be translated
            var StartPosition = GameplayTile.GetSelection(SnapSelection.Start);
            var EndPosition = GameplayTile.GetSelection(SnapSelection.End);
            // Offset is the sum of the earlier tiles' end-minus-start. For example, a first tile
            // spanning z 0 to 50 shifts the second tile's points by 50.
            Offset += EndPosition - StartPosition;
        }

        // Our search assumes everything is sorted by Z
        var Compare = new VectorZsortComparer();
        System.Array.Sort(SpawnPoints, Compare);
    }

    // Debug
    private static bool DebugSpawnPointList = false;

    private void OnDrawGizmos()
    {
        var OriginalColor = Gizmos.color;

        if (DebugSpawnPointList && SpawnPoints != null)
        {
            Gizmos.color = Color.yellow;
            // Lines join consecutive points in array order, so the drawing shows the sorted z
            // sequence.
            for (int i = 0; i < SpawnPoints.Length - 1; ++i)
            {
                var A = SpawnPoints[i].Position;
                var B = SpawnPoints[i + 1].Position;
                Gizmos.DrawLine(A, B);
            }
        }
        Gizmos.color = OriginalColor;
    }

    /// <summary>
    /// Runs the exit handler of the old state before storing and entering the new one; states
    /// without a handler do nothing.
    /// </summary>
    public void ChangeEditorState(ChaseScenarioEditorState next)
    {
        ExitEditorState(EditorState);
        _EditorState = next;
        EnterEditorState(EditorState);
    }

    /// <summary>
    /// Lays every loaded environment tile end to end in scene-name order, then marks each tile and
    /// all its descendants static using a breadth-first walk.
    /// </summary>
    private void EnterEditorLighting()
    {
        var EnvironmentScenes = GetScenesWithRootComponent<EnvironmentTile>();
        var EnvironmentComps = GetRootComponentFromScenes<EnvironmentTile>(EnvironmentScenes);
        Queue<Transform> Transforms = new Queue<Transform>();
        for (int i = 0; i < EnvironmentComps.Count; ++i)
        {
            // Snap first transform
            if (i == 0)
            {
                EnvironmentComps[i].Snap(SnapSelection.Start);
            }
            else
            {
                EnvironmentComps[i].Snap(SnapSelection.Start, EnvironmentComps[i - 1], SnapSelection.End);
            }
            Transforms.Enqueue(EnvironmentComps[i].transform);
        }

        while (Transforms.Count > 0)
        {
            var Current = Transforms.Dequeue();
            Current.gameObject.isStatic = true;
            for (int i = 0; i < Current.childCount; ++i)
            {
                Transforms.Enqueue(Current.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Clears the static flag on the same hierarchies without moving the tiles.
    /// </summary>
    private void ExitEditorLighting()
    {
        var EnvironmentScenes = GetScenesWithRootComponent<EnvironmentTile>();
        var EnvironmentComps = GetRootComponentFromScenes<EnvironmentTile>(EnvironmentScenes);
        Queue<Transform> Transforms = new Queue<Transform>();
        for (int i = 0; i < EnvironmentComps.Count; ++i)
        {
            Transforms.Enqueue(EnvironmentComps[i].transform);
        }

        while (Transforms.Count > 0)
        {
            var Current = Transforms.Dequeue();
            Current.gameObject.isStatic = false;
            for (int i = 0; i < Current.childCount; ++i)
            {
                Transforms.Enqueue(Current.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Shows the focus stage with its neighbours: the previous tile is snapped by its end, the
    /// focus tile by its start, and the next one after the focus gameplay tile. All other tiles go
    /// 200 units down. Example: focus 0 skips index -1, places stage 0 and snaps stage 1 after it.
    /// </summary>
    public void SetEditorDesignFocus(int stage, bool playOverride)
    {
        _EditorDesignFocus = stage;
        _EditorDesignPlayOverride = playOverride;
        
        List<GameplayTile> gameplayTiles;
        List<EnvironmentTile> environmentTiles;
        FillScenarioLists(out gameplayTiles, out environmentTiles);

        var lockedGameplayTiles = new List<GameplayTile>(Stages.Count);
        var lockedEnvironment = new List<EnvironmentTile>(Stages.Count);

        for (int i = -1; i < 2; ++i)
        {
            int index = _EditorDesignFocus + i;
            if (index < 0 || index >= gameplayTiles.Count) { continue; }

            var gameplayTile = gameplayTiles[index];
            var environmentTile = environmentTiles[index];
            if (!lockedGameplayTiles.Contains(gameplayTile))
            {
                // An environment already placed for another stage keeps its position.
                bool placeEnvironment = !lockedEnvironment.Contains(environmentTile);
                if (i < 0)
                {
                    gameplayTile.Snap(SnapSelection.End);
                    if (placeEnvironment) { environmentTile.Snap(SnapSelection.End); }
                }
                else if (i == 0)
                {
                    gameplayTile.Snap(SnapSelection.Start);
                    if (placeEnvironment) { environmentTile.Snap(SnapSelection.Start); }
                }
                else
                {
                    gameplayTile.Snap(SnapSelection.Start, gameplayTiles[index - 1], SnapSelection.End);
                    // The next environment is positioned against the previous gameplay tile, not
                    // against its environment.
                    if (placeEnvironment) { environmentTile.Snap(SnapSelection.Start, gameplayTiles[index - 1], SnapSelection.End); }
                }

                lockedGameplayTiles.Add(gameplayTile);
                lockedEnvironment.Add(environmentTile);
            }
        }

        var offScreen = Vector3.down * 200.0f;
        for (int i = 0; i < gameplayTiles.Count; ++i)
        {
            var gameplayTile = gameplayTiles[i];
            var environmentTile = environmentTiles[i];
            if (!lockedGameplayTiles.Contains(gameplayTile))
            {
                gameplayTile.Snap(SnapSelection.Start, offScreen);
                lockedGameplayTiles.Add(gameplayTile);
            }

            if (!lockedEnvironment.Contains(environmentTile))
            {
                environmentTile.Snap(SnapSelection.Start, offScreen);
                lockedEnvironment.Add(environmentTile);
            }
        }
    }

    private void EnterEditorDesign()
    {
        // Entering and leaving the design state both reset the focus to the first stage.
        SetEditorDesignFocus(0, false);
    }

    private void ExitEditorDesign()
    {
        SetEditorDesignFocus(0, false);
    }

    /// <summary>
    /// Stacks each distinct tile at its own depth, 100 units times its stage position plus one, so
    /// no two tiles overlap. Save has no exit handler.
    /// </summary>
    private void EnterEditorSave()
    {
        List<GameplayTile> gameplayTiles;
        List<EnvironmentTile> environmentTiles;
        FillScenarioLists(out gameplayTiles, out environmentTiles);

        var lockedGameplayTiles = new List<GameplayTile>();
        var lockedEnvironment = new List<EnvironmentTile>();
        for (int i = 0; i < Stages.Count; ++i)
        {
            if (!lockedGameplayTiles.Contains(gameplayTiles[i]))
            {
                gameplayTiles[i].Snap(SnapSelection.Start, Vector3.down * 100.0f * (i + 1));
                lockedGameplayTiles.Add(gameplayTiles[i]);
            }

            if (!lockedEnvironment.Contains(environmentTiles[i]))
            {
                environmentTiles[i].Snap(SnapSelection.Start, Vector3.down * 100.0f * (i + 1));
                lockedEnvironment.Add(environmentTiles[i]);
            }
        }
    }

    private void ExitEditorState(ChaseScenarioEditorState s)
    {
        switch (s)
        {
            case ChaseScenarioEditorState.Lighting: ExitEditorLighting(); break;
            case ChaseScenarioEditorState.Design: ExitEditorDesign(); break;
        }
    }

    private void EnterEditorState(ChaseScenarioEditorState s)
    {
        switch (s)
        {
            case ChaseScenarioEditorState.Lighting: EnterEditorLighting(); break;
            case ChaseScenarioEditorState.Design: EnterEditorDesign(); break;
            case ChaseScenarioEditorState.Save: EnterEditorSave(); break;
        }
    }
}
