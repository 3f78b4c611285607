/*
 * Plays the game's music and ambient audio on three sources. GameManager calls the clip methods at
 * each phase change. Each frame, Update sets the ambient volume from the camera's zoom.
 */
using UnityEngine;

public class MusicController : MonoBehaviour 
{
	public static MusicController Inst;

	[Header("Sources")]
	public AudioSource AmbientAudioSource;
	public AudioSource MusicAudioSource;
	public AudioSource WaveCompleteSource;

	[Header("Music Clips")]
	public AudioClip TutorialClip;
	public AudioClip BuildClip;
	public AudioClip AttackClip;
	public AudioClip WaveCompleteClip;
	public AudioClip EndGameClip;

	[Header("Ambient Clips")]
	public AudioClip AmbientClip;

	void Awake()
	{
		Inst = this;
		// Ambience starts in Awake, before any music clip is chosen.
		PlayAmbience();
	}
	
	public void PlayAmbience()
	{
		if (AmbientClip != null)
		{
			AmbientAudioSource.clip = AmbientClip;
			AmbientAudioSource.Play();
		}
	}

	public void PlayTutorialClip()
	{
		MusicAudioSource.clip = TutorialClip;
		MusicAudioSource.Play();
	}

	public void PlayBuildClip()
	{
		// DoPostWavePhase and DoBuildPhase both request this clip, so the check lets the build
		// music carry on without restarting.
		if (MusicAudioSource.clip != BuildClip)
		{
			MusicAudioSource.clip = BuildClip;
			MusicAudioSource.Play();
		}
	}

	public void PlayAttackClip()
	{
		MusicAudioSource.clip = AttackClip;
		MusicAudioSource.Play();
	}

	public void PlayEndGameClip()
	{
		MusicAudioSource.clip = EndGameClip;
		MusicAudioSource.Play();
	}
	
	public void PlayWaveCompleteSFX()
	{
		WaveCompleteSource.Play();
	}

	void Update()
	{
		if (AmbientClip == null) return;

		CameraController cam = CameraController.Inst;
        if (cam != null)
        {
        	// Maps zoom from max to min onto 0–1 so the ambient gets louder as the camera sits
        	// lower; clamped to 0.2–0.5, so zoom 3 of a 1–3 range gives 0.2 and the midpoint 2
        	// gives 0.5.
        	float t = Mathf.InverseLerp(cam.maxZoom, cam.minZoom, cam.zoom);
        	t = Mathf.Clamp(t, 0.2f, 0.5f);
        	AmbientAudioSource.volume = t;
        }
	}
}
