/*
 * Crossfades two MusicSource tracks over a shared time, 1 second by default. The incoming track is
 * flagged as main theme and faded up while the outgoing one is flagged off and faded down. The
 * outgoing track keeps playing at its final volume. An incoming track that is already playing
 * restarts, because fading in calls Play.
 */
using UnityEngine;

[System.Serializable]
public class MusicManager : MonoBehaviour {

	//VERSIONS WITH time argument
	public static void Crossfade(MusicSource trackIn, float trackInFrom, float trackInTo, MusicSource trackOut, float trackOutFrom, float trackOutTo) {
		Crossfade(trackIn, trackInFrom, trackInTo, trackOut, trackOutFrom, trackOutTo, 1.0f);
	}
	
	public static void Crossfade(MusicSource trackIn, float trackInFrom, float trackInTo, MusicSource trackOut, float trackOutFrom, float trackOutTo, float time) {
		// isMainTheme is read only by MusicSource.Awake, so these flags matter when a track next
		// wakes. A null track throws here before any fade starts.
		trackIn.isMainTheme = true;
		trackOut.isMainTheme = false;
		trackIn.FadeIn(trackInFrom, trackInTo, time);
		trackOut.FadeOut(trackOutFrom, trackOutTo, time);
	}
	
	//VERSIONS WITHOUT time argument
	public static void Crossfade(MusicSource trackIn, float trackInTo, MusicSource trackOut, float trackOutTo) {
		Crossfade(trackIn, trackInTo, trackOut, trackOutTo, 1.0f);
	}
	
	public static void Crossfade(MusicSource trackIn, float trackInTo, MusicSource trackOut, float trackOutTo, float time) {
		trackIn.isMainTheme = true;
		trackOut.isMainTheme = false;
		trackIn.FadeIn(trackInTo, time);
		trackOut.FadeOut(trackOutTo, time);
	}
	
	public static void Crossfade(MusicSource trackIn, MusicSource trackOut) {
		Crossfade(trackIn, trackOut, 1.0f);
	}
	
	public static void Crossfade(MusicSource trackIn, MusicSource trackOut, float time) {
		trackIn.isMainTheme = true;
		trackOut.isMainTheme = false;
		// Fixed levels: trackIn goes from 0 to 1 and trackOut from its current volume to 0.
		trackIn.FadeIn(time);
		trackOut.FadeOut(time);
	}
}
