// Stand-in for DarkTonic MasterAudio: sound groups of timed variations, playlists and volume fades, logged as they play.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>The scene object that holds the sound groups (children with MasterAudioGroup) and the playlists.</summary>
    public class MasterAudio : MonoBehaviour
    {
        [System.Serializable]
        public class Playlist
        {
            public string playlistName = "";
            public List<AudioClip> MusicSettings = new List<AudioClip>();
        }

        public List<Playlist> musicPlaylists = new List<Playlist>();

        private static MasterAudio Live;

        private static MasterAudio Instance
        {
            get
            {
                if (Live == null) Live = FindObjectOfType<MasterAudio>();
                return Live;
            }
        }

        internal static Playlist FindPlaylist(string playlistName) =>
            Instance != null ? Instance.musicPlaylists.Find(p => p.playlistName == playlistName) : null;

        private static MasterAudioGroup FindGroup(string soundGroupName)
        {
            if (Instance == null)
            {
                Debug.LogError("There is no MasterAudio prefab in this Scene.");
                return null;
            }
            foreach (MasterAudioGroup group in Instance.GetComponentsInChildren<MasterAudioGroup>())
            {
                if (group.name == soundGroupName) return group;
            }
            Debug.LogWarning("Could not grab Sound Group '" + soundGroupName + "' because it does not exist in this scene.");
            return null;
        }

        private static PlaySoundResult Play(string soundGroupName, Transform sourceTrans, float volumePercentage, bool follow)
        {
            MasterAudioGroup group = FindGroup(soundGroupName);
            if (group == null) return null;
            // Takes the first idle child variation in hierarchy order, whereas MasterAudio by
            // default picks among a group's variations at random.
            SoundGroupVariation variation = group.GetFreeVariation();
            if (variation == null)
            {
                Debug.LogWarning("Sound Group '" + soundGroupName + "' has no available Variations.");
                return null;
            }
            // volumePercentage becomes the AudioSource volume as it is; MasterAudio multiplies it
            // by the group and variation volumes.
            variation.Play(sourceTrans, follow, volumePercentage);
            return new PlaySoundResult { ActingVariation = variation };
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f) =>
            Play(sType, sourceTrans, volumePercentage, false);

        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f) =>
            Play(sType, sourceTrans, volumePercentage, true);

        public static void StopAllOfSound(string sType)
        {
            MasterAudioGroup group = FindGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation variation in group.GetComponentsInChildren<SoundGroupVariation>())
            {
                if (variation.IsPlaying) variation.Stop();
            }
        }

        public static void StopSoundGroupOfTransform(Transform sourceTrans, string sType)
        {
            MasterAudioGroup group = FindGroup(sType);
            if (group == null) return;
            foreach (SoundGroupVariation variation in group.GetComponentsInChildren<SoundGroupVariation>())
            {
                if (variation.IsPlaying && variation.ObjectToFollow == sourceTrans) variation.Stop();
            }
        }

        /// <summary>Changes the playlist of the scene's single Playlist Controller.</summary>
        public static void ChangePlaylistByName(string playlistName, bool playFirstClip = true)
        {
            if (PlaylistController.Instances.Count != 1)
            {
                Debug.LogError("You are calling a method that requires a single Playlist Controller; there are "
                    + PlaylistController.Instances.Count + ".");
                return;
            }
            // playFirstClip is ignored here: the new playlist always starts its first song,
            // whereas MasterAudio only loads the playlist when the flag is false.
            PlaylistController.Instances[0].ChangePlaylist(playlistName);
        }
    }

    /// <summary>A sound group: its variations are its children.</summary>
    public class MasterAudioGroup : MonoBehaviour
    {
        internal SoundGroupVariation GetFreeVariation()
        {
            foreach (SoundGroupVariation variation in GetComponentsInChildren<SoundGroupVariation>())
            {
                if (!variation.IsPlaying) return variation;
            }
            return null;
        }
    }

    public delegate void SoundFinishedEventHandler();

    /// <summary>One variation of a group: plays its AudioSource's clip and raises SoundFinished when the clip time has run out.</summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundGroupVariation : MonoBehaviour
    {
        public event SoundFinishedEventHandler SoundFinished;

        internal Transform ObjectToFollow;
        private bool Following;
        private bool WasPlaying;

        internal AudioSource VarAudio => GetComponent<AudioSource>();
        internal bool IsPlaying => VarAudio.isPlaying;

        internal void Play(Transform sourceTrans, bool follow, float volume)
        {
            ObjectToFollow = sourceTrans;
            Following = follow;
            if (sourceTrans != null) transform.position = sourceTrans.position;
            VarAudio.volume = volume;
            VarAudio.StartPlaying();
            EngineHost.Report("sound", transform.parent.name + (follow ? " following " : " at ") + (sourceTrans != null ? sourceTrans.name : "listener"));
        }

        internal void Stop()
        {
            VarAudio.Stop();
            EngineHost.Report("sound", "stop " + transform.parent.name);
            Finish();
        }

        private void Finish()
        {
            ObjectToFollow = null;
            SoundFinished?.Invoke();
            SoundFinished = null;
        }

        private void LateUpdate()
        {
            if (VarAudio.isPlaying)
            {
                WasPlaying = true;
                if (Following && ObjectToFollow != null) transform.position = ObjectToFollow.position;
            }
            else if (WasPlaying)
            {
                WasPlaying = false;
                if (ObjectToFollow != null || SoundFinished != null) Finish();
            }
        }
    }

    public class PlaySoundResult
    {
        public SoundGroupVariation ActingVariation { get; set; }
    }

    /// <summary>Plays the songs of a playlist in turn, with a volume that fades over time.</summary>
    public class PlaylistController : MonoBehaviour
    {
        public static List<PlaylistController> Instances { get; } = new List<PlaylistController>();

        private float PlaylistVolume = 1f;
        private MasterAudio.Playlist CurrentPlaylist;
        private int SongIndex;
        private float SongTime;
        private float FadeFrom;
        private float FadeTo;
        private float FadeSeconds;
        private float FadeElapsed = -1f;

        private string CurrentSongName;

        private void Awake() => Instances.Add(this);

        private void OnDestroy() => Instances.Remove(this);

        internal void ChangePlaylist(string playlistName)
        {
            MasterAudio.Playlist playlist = MasterAudio.FindPlaylist(playlistName);
            if (playlist == null)
            {
                Debug.LogError("Playlist '" + playlistName + "' not found.");
                return;
            }
            CurrentPlaylist = playlist;
            EngineHost.Report("music", "playlist " + playlistName);
            PlaySong(0);
        }

        /// <summary>
        /// No clip is played: a song only stands for its clip's length and is reported, unlike
        /// MasterAudio's controller, which plays it through an AudioSource.
        /// </summary>
        private void PlaySong(int index)
        {
            SongTime = 0f;
            SongIndex = index % CurrentPlaylist.MusicSettings.Count;
            CurrentSongName = CurrentPlaylist.MusicSettings[SongIndex].name;
            EngineHost.Report("music", "song " + CurrentSongName);
        }

        public void FadeToVolume(float targetVolume, float fadeTime)
        {
            EngineHost.Report("music", "fade to " + targetVolume.ToString("0.##") + " over " + fadeTime.ToString("0.##") + " s");
            FadeFrom = PlaylistVolume;
            FadeTo = targetVolume;
            FadeSeconds = fadeTime;
            FadeElapsed = 0f;
        }

        private void Update()
        {
            if (FadeElapsed >= 0f)
            {
                FadeElapsed += Time.unscaledDeltaTime;
                // The faded volume is only stored here, where MasterAudio sets the playing clip's
                // volume to it.
                PlaylistVolume = Mathf.Lerp(FadeFrom, FadeTo, FadeElapsed / FadeSeconds);
                if (FadeElapsed >= FadeSeconds) FadeElapsed = -1f;
            }
            if (CurrentSongName == null) return;
            SongTime += Time.unscaledDeltaTime;
            if (SongTime >= CurrentPlaylist.MusicSettings[SongIndex].length) PlaySong(SongIndex + 1);
        }
    }
}
