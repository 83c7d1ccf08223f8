/*
 * Shows the dominant microphone frequency in a UI Text. Start records into the looping AudioSource
 * and schedules analyzeSound, which reads 8192 spectrum bins, takes the loudest one and converts
 * its index to Hz. The start and stop methods control recording and detection separately.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class detectAudio : MonoBehaviour {
	public AudioSource audsource;
	public Text title;

	private float _frequency;
	private float[] _spectrumData, band;
	private int _samplingCount = 8192, _samplerate = 44100;
	
	void Start () {
		_spectrumData = new float[_samplingCount];
		
		audsource = GetComponent<AudioSource>();
		initMic();
		startFreqDetection();
	}
	
	public void initMic () {
		Debug.Log("InitMic - " + _samplerate);
		if (Application.HasUserAuthorization(UserAuthorization.Microphone))
		{
			audsource.loop = true;
			audsource.mute = true;
			audsource.clip = Microphone.Start(null, true, 10, _samplerate);
			// Playback starts over the following frames once recording begins.
			StartCoroutine(playWhenRecording());
		}
		// If authorization is not granted yet, it is requested and initMic runs again once granted.
		else
			StartCoroutine(requestMicAuthorization());
	}
	
	public void startMic () {
		audsource.clip = Microphone.Start(null, true, 10, _samplerate);
		StartCoroutine(playWhenRecording());
	}
	
	private IEnumerator requestMicAuthorization () {
		yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
		if (Application.HasUserAuthorization(UserAuthorization.Microphone))
			initMic();
	}
	
	private IEnumerator playWhenRecording () {
		// Waits while recording has produced no samples yet; if recording ends first, playback is
		// never started.
		while (Microphone.IsRecording(null) && !(Microphone.GetPosition(null) > 0))
			yield return null;
		if (!Microphone.IsRecording(null))
			yield break;
		
		audsource.Play();
		audsource.mute = false;
	}
	
	public void stopMic () {
		Microphone.End(null);
		audsource.Stop();
		audsource.mute = true;
	}
	
	public void startFreqDetection () {
		// Runs at once, then about 15 times a second.
		InvokeRepeating("analyzeSound", 0, 0.0666666667f);
	}
	
	public void stopFreqDetection () {
		CancelInvoke("analyzeSound");
	}
	
	void analyzeSound () {
		audsource.GetSpectrumData(_spectrumData, 0, FFTWindow.BlackmanHarris);
		float curVal = 0;
		int curIdx = 0;
		// Bin 0 is skipped, so 0 Hz shows only when every other bin is zero.
		for (int i = 1; i < _samplingCount; ++i)
		{
			if(_spectrumData[i] > curVal)
			{
				curVal = _spectrumData[i];
				curIdx = i;
			}
		}
		
		// Integer arithmetic with the fixed 44100 rate: bin 100 gives 100 × 22050 / 8192 = 269,
		// with the fraction dropped.
		_frequency =curIdx * (_samplerate / 2) / _samplingCount;
		title.text = _frequency.ToString();

	}
}
