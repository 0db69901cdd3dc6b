using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays every sound of the game from one object kept across scenes. Sound effects play once,
/// musics are kept one source per path (looping tool sounds, the title voice), and one background
/// music plays at a time at bgMusicVolume. A clip missing from Resources plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
	static AudioManager _instance;

	public float bgMusicVolume = 1.0f;

	Dictionary<string, AudioSource> _musics = new Dictionary<string, AudioSource> ();
	AudioSource _bgSource;
	string _bgPath;

	/// <summary>
	/// Created on first use; a destroyed instance compares equal to null, so a new one is made.
	/// </summary>
	public static AudioManager Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject ("AudioManager");
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<AudioManager> ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The master volume (0 mutes everything).
	/// </summary>
	public float volume {
		get { return AudioListener.volume; }
		set { AudioListener.volume = value; }
	}

	public void PlaySoundEffect (string path, float volume = 1, float delay = 0)
	{
		AudioClip clip = Resources.Load<AudioClip> (path);
		if (clip == null) {
			return;
		}
		StartCoroutine (PlayEffect (clip, volume, delay));
	}

	IEnumerator PlayEffect (AudioClip clip, float volume, float delay)
	{
		if (delay > 0) {
			yield return new WaitForSeconds (delay);
		}
		AudioSource source = gameObject.AddComponent<AudioSource> ();
		source.clip = clip;
		source.volume = volume;
		source.loop = false;
		source.Play ();
		yield return new WaitForSeconds (clip.length);
		Destroy (source);
	}

	/// <summary>
	/// A path already playing keeps playing unless restart is set.
	/// </summary>
	public void PlayMusic (string path, float volume = 1, bool loop = true, bool restart = false)
	{
		AudioSource source = GetMusicByPath (path);
		if (source != null && !restart) {
			return;
		}
		AudioClip clip = Resources.Load<AudioClip> (path);
		if (clip == null) {
			return;
		}
		if (source == null) {
			source = gameObject.AddComponent<AudioSource> ();
			_musics [path] = source;
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play ();
	}

	/// <summary>
	/// The source of that path while it plays, else null; a finished one is dropped.
	/// </summary>
	public AudioSource GetMusicByPath (string path)
	{
		AudioSource source;
		if (!_musics.TryGetValue (path, out source)) {
			return null;
		}
		if (source.isPlaying) {
			return source;
		}
		StopMusicByPath (path);
		return null;
	}

	public void StopMusicByPath (string path)
	{
		AudioSource source;
		if (!_musics.TryGetValue (path, out source)) {
			return;
		}
		_musics.Remove (path);
		source.Stop ();
		Destroy (source);
	}

	/// <summary>
	/// Replaces the background music; the same path already playing goes on.
	/// </summary>
	public void PlayBgMusic (string path, bool loop = true)
	{
		if (_bgSource == null) {
			_bgSource = gameObject.AddComponent<AudioSource> ();
		}
		if (_bgPath == path && _bgSource.isPlaying) {
			return;
		}
		_bgSource.Stop ();
		_bgPath = path;
		AudioClip clip = Resources.Load<AudioClip> (path);
		if (clip == null) {
			return;
		}
		_bgSource.clip = clip;
		_bgSource.volume = bgMusicVolume;
		_bgSource.loop = loop;
		_bgSource.Play ();
	}
}
