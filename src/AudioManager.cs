/*
 * Static wrappers over MasterAudio for playing, stopping, re-pitching and re-volumizing sounds,
 * plus playlist switching and music fades through the first playlist controller. Most members are
 * static and need no instance, but WaitThenStopSound runs its coroutine on this singleton's
 * component, so it must be called on the instance. Pitch and volume changes act on the AudioSource
 * of the variation carried in a PlaySoundResult, so callers keep the result returned by a Play
 * call to adjust that sound later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class AudioManager : Singleton<AudioManager>
{
	/// <summary>
	/// Each member name doubles as a playlist name in SwitchPlaylist, so renaming a member changes
	/// which playlist is requested.
	/// </summary>
	public enum MusicPlaylist
	{
		MenuPlaylist,
		GyrospherePlaylist,
		TensionPlaylist,
		JeepChasePlaylist,
		MusicPlaylist_TurretTerror,
		MusicPlaylist_Liftoff,
		MusicPlaylist_ActivateSecurity,
		MusicPlaylist_LZ1,
		MusicPlaylist_LZ2,
		MusicPlaylist_TheLab,
		MusicPlaylist_Stillness,
		MusicPlaylist_Gyrosphere,
		MusicPlaylist_JeepChase_Alternate,
		MusicPlaylist_JeepChase2_Alternate,
		MusicPlaylist_JeepChase3,
		MusicPlaylist_JC_Endless,
		MusicPlaylist_Tension_Endless,
	}

	/// <summary>
	/// Takes the first registered PlaylistController; the music fades below act on that one
	/// controller only.
	/// </summary>
	public static PlaylistController GetMasterPlaylist()
	{
		return PlaylistController.Instances[0];
	}

	/// <summary>
	/// Plays at the transform's current position at full volume, unlike PlayFollowSound, which
	/// tracks the transform as it moves.
	/// </summary>
	public static PlaySoundResult PlaySound(string str, Transform transform)
	{
		return MasterAudio.PlaySound3DAtTransform(str, transform, 1.0f);
	}

	public static PlaySoundResult PlaySound(string str, Transform transform, float vol)
	{
		return MasterAudio.PlaySound3DAtTransform(str, transform, vol);
	}
	
	public static PlaySoundResult PlayFollowSound(string str, Transform transform)
	{
		return MasterAudio.PlaySound3DFollowTransform(str, transform, 1.0f);
	}
	
	public static PlaySoundResult PlayFollowSound(string str, Transform transform, float vol)
	{
		return MasterAudio.PlaySound3DFollowTransform(str, transform, vol);
	}

	public static PlaySoundResult PlayRadioSound(string str)
	{
		// Radio sounds follow the stun baton. GetActiveStunBaton creates it if needed and returns
		// null when no game controller exists; the sound then has no transform to follow.
		StunBaton Baton = JWGameController.GetActiveStunBaton();
		return MasterAudio.PlaySound3DFollowTransform(str, Baton != null ? Baton.transform : null);
	}

	public static void StopSound(string str)
	{
		MasterAudio.StopAllOfSound(str);
	}

	public static void StopSoundGroupOfTransform(string str, Transform transform)
	{
		MasterAudio.StopSoundGroupOfTransform(transform, str);
	}

	/// <summary>
	/// Stops every playing instance of the named sound after waitTime seconds, not only one started
	/// by the caller.
	/// </summary>
	public void WaitThenStopSound(string str, float waitTime)
	{
		StartCoroutine(WaitThenStopSoundCoroutine(str, waitTime));
	}

	private static IEnumerator WaitThenStopSoundCoroutine(string str, float waitTime)
	{
		yield return new WaitForSeconds( waitTime );
		
		MasterAudio.StopAllOfSound(str);
	}

	/// <summary>
	/// Meant to be run with StartCoroutine; it applies a new pitch once per frame and reads the
	/// sound result each step, so a null result just makes each step do nothing.
	/// </summary>
	public static IEnumerator ChangePitchOverTimeCoroutine(PlaySoundResult playSoundResult, float fromPitch, float toPitch, float time)
	{
		float lerpVal = 0.0f;
		float startingTime = Time.time;
		float currentPitch = fromPitch;

		// The loop ends after the step at which lerpVal clamps to 1, time seconds in, whose pitch
		// is toPitch up to rounding. Example: 1 to 2 over 0.5 s gives 1.5 at 0.25 s.
		while (lerpVal < 1.0f)
		{
			// A time of zero gives a division by zero; a positive elapsed time then becomes
			// infinity and clamps to 1, so the loop ends after one step at toPitch.
			lerpVal = (Time.time - startingTime) / time;
			lerpVal = Mathf.Clamp(lerpVal, 0.0f, 1.0f);

			currentPitch = Mathf.Lerp(fromPitch, toPitch, lerpVal);

			ChangePitch(playSoundResult, currentPitch);

			yield return null;
		}
	}

	public static void ChangePitch(PlaySoundResult playSoundResult, float pitch)
	{
		// A null result, as from a sound that did not play, is skipped rather than dereferenced.
		if (playSoundResult != null)
		{
			playSoundResult.ActingVariation.GetComponent<AudioSource>().pitch = pitch;
		}
	}

	public static void ChangeVolume(PlaySoundResult playSoundResult, float volume)
	{
		if (playSoundResult != null)
		{
            playSoundResult.ActingVariation.GetComponent<AudioSource>().volume = volume;
		}
	}

	public static void SwitchPlaylist(MusicPlaylist musicPlaylist)
	{
		// The enum name is the playlist name, for example TensionPlaylist requests the playlist
		// named "TensionPlaylist".
		MasterAudio.ChangePlaylistByName(musicPlaylist.ToString(), true);
	}

	public static void FadeOutMusic (float fadeTime)
	{
		// Fades the master playlist to silence over fadeTime seconds; FadeInMusic brings it back
		// to full volume 1.
		GetMasterPlaylist().FadeToVolume(0.0f, fadeTime);
	}

	public static void FadeInMusic (float fadeTime)
	{
		GetMasterPlaylist().FadeToVolume(1.0f, fadeTime);
	}

}
