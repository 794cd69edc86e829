using System.Collections.Generic;
using UnityEngine;

namespace BriveLor
{
    /// <summary>
    /// Scriptable object which is used to store the list of scene names which will be insert into the build.
    /// </summary>
    [CreateAssetMenu(menuName = "BuildSceneList")]
    public class BuildSceneList : ScriptableObject
    {
        /// <summary>
        /// Contains the scenes targeted to be added to the build.
        /// </summary>
        public List<Object> ScenesToBuild;

        /// <summary>
        /// Contains Scenes to be build that are only localized.  Normally these will be added or removed from in editor settings
        /// to only include the ones for the intended build.
        /// </summary>
        public List<Object> LocalizedScenesToBuild;

        /// <summary>
        /// Contains the scene names that need to be built from the scenes defined in ScenesToBuild.
        /// This is a list of names and not the scene objects because we can't embed scene objects into the build,
        /// only the names can be.
        /// </summary>
        [HideInInspector]
        public List<string> SceneNames;
        
        /// <summary>
        /// Names taken from LocalizedScenesToBuild and rebuilt in OnValidate. GetLocalizedSceneName
        /// looks up variants only in this list.
        /// </summary>
        [HideInInspector]
        public List<string> LocalizedSceneNames;

        /// <summary>
        /// Suffix added after an underscore to a base scene name. For example, "Level1" in German
        /// becomes "Level1_de". Languages not listed here always get the base name.
        /// </summary>
        private static Dictionary<SystemLanguage, string> LanguageSuffixMap = new Dictionary<SystemLanguage, string>() {
                {SystemLanguage.French, "fr"},
                {SystemLanguage.Italian, "it"},
                {SystemLanguage.German, "de"},
                {SystemLanguage.Spanish, "es"},
                {SystemLanguage.Russian, "ru"},
                {SystemLanguage.Dutch, "nl"},
                {SystemLanguage.Swedish,"sv"},
                {SystemLanguage.Danish, "da"},
                {SystemLanguage.Finnish, "fi"},
                {SystemLanguage.Norwegian, "nb"}
            };

        /// <summary>
        /// Return our list of scenes that need to be included in our build.
        /// </summary>
        /// <param name="IncludeLocalizedScenes">Include localized scene variations.</param>
        /// <returns>List of the scene objects.</returns>
        public List<UnityEngine.Object> GetSceneList(bool IncludeLocalizedScenes = false)
        {
            // Localized variants are placed after all base scenes.
            if (IncludeLocalizedScenes)
            {
                // A new list is built so that adding the localized scenes leaves ScenesToBuild
                // unchanged.
                List<UnityEngine.Object> FinalList = new List<UnityEngine.Object>();
                FinalList.AddRange(ScenesToBuild);
                FinalList.AddRange(LocalizedScenesToBuild);
                return FinalList;
            }

            // This returns the stored list itself, not a copy.
            return ScenesToBuild;
        }

        /// <summary>
        /// Returns known localized scene name.  If no scene found, then it returns the scenename so file is fallback to default language version cleanly.
        /// </summary>
        /// <param name="SceneName">The base scene name.</param>
        /// <param name="Language">The Language to localize it for.</param>
        /// <returns>localized scene name and if not localized, just the base scene name.</returns>
        public string GetLocalizedSceneName(string SceneName, SystemLanguage Language)
        {
            if (LanguageSuffixMap.ContainsKey(Language))
            {
                string CheckSceneName = SceneName + "_" + LanguageSuffixMap[Language];
                // A variant is used only if its name was extracted into LocalizedSceneNames.
                // Otherwise the base name is returned.
                if (LocalizedSceneNames.Contains(CheckSceneName))
                {
                    Debug.Log("Localized Scene name from: " + SceneName + " To: " + CheckSceneName);
                    return CheckSceneName;
                }
            }

            return SceneName;
        }

        /// <summary>
        /// Called when this sobject is modified in the inspector.
        /// </summary>
        private void OnValidate()
        {
            // Keeps the name lists in step with the object lists whenever the asset is changed,
            // since the names are what gets stored.
            ExtractSceneNames(ScenesToBuild, SceneNames);
            ExtractSceneNames(LocalizedScenesToBuild, LocalizedSceneNames);
        }

        private void ExtractSceneNames(List<UnityEngine.Object> SceneObjectList, List<string> SceneNameList)
        {
            // Clearing first drops names of removed scenes. Empty slots are skipped, so the name
            // list never holds null.
            SceneNameList.Clear();
            for (int SceneIndex = 0; SceneIndex < SceneObjectList.Count; ++SceneIndex)
            {
                if (SceneObjectList[SceneIndex] != null)
                {
                    SceneNameList.Add(SceneObjectList[SceneIndex].name);
                }
            }
        }
    }
}
