/*
 * Plays a splash video, then loads a scene chosen per platform when the clip ends or when input 0
 * is pressed more than two seconds after playback started. With fading on and a curve of at least
 * two keys, the end is moved earlier by the fade length. The image then fades to black and the
 * audio to silence before the scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class MovieSplashScreen : MonoBehaviour
{
	[SerializeField] VideoPlayer video;
	[SerializeField] AudioSource audio;

	[SerializeField] bool fadeOutMusicAndVideo;
	[SerializeField] Image fadeImage;
	[Tooltip("Only if fadeOutMusicAndVideo is enabled!")]
	[SerializeField] AnimationCurve fadeOutCurve;

	[Space, SerializeField] SceneLoadSettings loadSceneStandalone;
	[SerializeField] SceneLoadSettings loadSceneMobile;

	[System.Serializable] public class SceneLoadSettings
	{
		public SceneLoadType LoadType;
		public string SceneName;
	}

	public enum SceneLoadType
	{
		BuildIndexPlusOne,
		BuildIndexPlusTwo,
		ByName,
	}

	float startTime;
	bool finished;

	/// <summary>
	/// The last key's time of the curve is the fade length in seconds.
	/// </summary>
	bool FadeEnabled { get { return fadeOutMusicAndVideo && fadeOutCurve.length > 1; } }
	float FadeDuration { get { return fadeOutCurve.keys[fadeOutCurve.length - 1].time; } }

	void Start()
	{
		video.Play();
		video.started += Video_started;
	}

	void Video_started(VideoPlayer source)
	{
		startTime = Time.unscaledTime;
	}

	void Update()
	{
		// finished keeps the load from firing twice, and nothing runs until the video is playing.
		if (finished ||!video.isPlaying)
			return;

		// For example, a 10 s clip with a curve whose last key is at 1.5 gives finishTime =
		// startTime + 8.5.
		float finishTime = startTime + (float)video.clip.length;
		if (FadeEnabled)
			finishTime -= FadeDuration;

		if((GameInput.GetDown(0) && Time.unscaledTime > startTime + 2) || Time.unscaledTime > finishTime)
		{
			finished = true;

			if (FadeEnabled)
			{
				StartCoroutine(FadeAndLoad());
			}
			else
			{
				LoadNewScene();
			}
		}
	}

	IEnumerator FadeAndLoad()
	{
		float timer = 0;

		while(timer < FadeDuration)
		{
			float t = fadeOutCurve.Evaluate(timer / FadeDuration);

			fadeImage.color = Color.Lerp(Color.clear, Color.black, t);
			audio.volume = Mathf.Lerp(1, 0, t);

			timer += Time.unscaledDeltaTime;
			yield return null;
		}

		LoadNewScene();
	}

	void LoadNewScene()
	{
		video.Stop();

		SceneLoadSettings s = Application.isMobilePlatform ? loadSceneMobile : loadSceneStandalone;

		switch (s.LoadType)
		{
			case SceneLoadType.ByName: SceneManager.LoadScene(s.SceneName); break;
			// The offsets are relative to the active scene, so index 3 loads 4 or 5.
			case SceneLoadType.BuildIndexPlusOne: SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1); break;
			case SceneLoadType.BuildIndexPlusTwo: SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2); break;
		}
	}
}
