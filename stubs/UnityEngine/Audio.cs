// Stand-in for Unity's audio (UnityEngine): AudioClip sample data, AudioSource playback clock and a real spectrum
// (GetSpectrumData: FFT magnitude of the samples last played), AudioSettings, and a Microphone that
// "hears" the PCM16 WAV file named by UNITY_MIC_WAV, its samples arriving as Time.time advances. No sound is made.
using System;
using System.IO;

namespace UnityEngine
{
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public static class AudioSettings
	{
		/// <summary>
		/// Starts at a fixed 48000 until set, whereas Unity reports the output device's mixing
		/// rate, which depends on the platform and hardware.
		/// </summary>
		public static int outputSampleRate { get; set; } = 48000;
	}

	public class AudioClip : Object
	{
		internal float[] mData = new float[0];
		internal int mChannels = 1;
		internal int mFrequency = 44100;
		internal Microphone.Recording mRecording;

		protected AudioClip() { }

		/// <summary>
		/// Internal in this stub, so game code cannot build clips itself, while Unity's
		/// AudioClip.Create is public; the stream flag is ignored and the samples are always held
		/// whole in mData.
		/// </summary>
		internal static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, mData = new float[lengthSamples * channels], mChannels = channels, mFrequency = frequency };
		}

		public int samples { get { return mData.Length / mChannels; } }
		public int channels { get { return mChannels; } }
		public int frequency { get { return mFrequency; } }
		public float length { get { return mFrequency > 0 ? (float)samples / mFrequency : 0f; } }
	}

	// Playback follows the frame clock: the play position is (Time.time - start) * pitch.
	public class AudioSource : Behaviour
	{
		bool mPlaying;
		float mStart;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }

		float Elapsed { get { return (Time.time - mStart) * pitch; } }
		public bool isPlaying { get { return mPlaying && clip != null && clip.samples > 0 && (loop || Elapsed < clip.length); } }

		public void Play()
		{
			mPlaying = true;
			mStart = Time.time;
		}
		public void Stop() { mPlaying = false; }
		// A one-shot mixes in and does not change what the source plays.
		public void PlayOneShot(AudioClip clip) { }
		/// <summary>
		/// Both PlayOneShot overloads have empty bodies, so a one-shot is never heard and never
		/// reaches GetSpectrumData, whereas Unity plays the clip on this source.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		// The last output samples of one channel at the output rate (0 when silent or muted).
		void Output(float[] buf, int channel)
		{
			Array.Clear(buf, 0, buf.Length);
			if (!isPlaying || mute)
				return;
			clip.mRecording?.Fill();
			int n = clip.samples, ch = clip.channels;
			float[] data = clip.mData;
			float end = Elapsed, rate = AudioSettings.outputSampleRate;
			float gain = volume;
			for (int i = 0; i < buf.Length; i++)
			{
				int s = (int)Math.Floor((end - (buf.Length - i) / rate) * clip.frequency);
				if (s < 0 || (!loop && s >= n))
					continue;
				buf[i] = data[(s % n) * ch + Mathf.Min(channel, ch - 1)] * gain;
			}
		}

		// Spectrum of the last 2N samples played (N = samples.Length, a power of two): bin k spans
		// k * (outputSampleRate / 2) / N Hz, as Unity's.
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			int n = samples.Length;
			if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
				throw new ArgumentException("Length of samples buffer must be a power of two between 64 and 8192.");
			int size = 2 * n;
			float[] time = new float[size];
			Output(time, channel);
			double[] re = new double[size], im = new double[size];
			double wsum = 0;
			for (int i = 0; i < size; i++)
			{
				double w = Window(window, i, size);
				wsum += w;
				re[i] = time[i] * w;
			}
			Fft(re, im);
			for (int k = 0; k < n; k++)
				samples[k] = (float)(Math.Sqrt(re[k] * re[k] + im[k] * im[k]) / wsum);
		}

		static double Window(FFTWindow w, int i, int n)
		{
			double x = 2.0 * Math.PI * i / (n - 1);
			switch (w)
			{
				case FFTWindow.Triangle: return 1.0 - Math.Abs((i - (n - 1) / 2.0) / ((n - 1) / 2.0));
				case FFTWindow.Hamming: return 0.54 - 0.46 * Math.Cos(x);
				case FFTWindow.Hanning: return 0.5 - 0.5 * Math.Cos(x);
				case FFTWindow.Blackman: return 0.42 - 0.5 * Math.Cos(x) + 0.08 * Math.Cos(2 * x);
				case FFTWindow.BlackmanHarris: return 0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x);
				default: return 1.0;
			}
		}

		// In-place iterative radix-2 FFT.
		static void Fft(double[] re, double[] im)
		{
			int n = re.Length;
			for (int i = 1, j = 0; i < n; i++)
			{
				int bit = n >> 1;
				for (; (j & bit) != 0; bit >>= 1)
					j ^= bit;
				j ^= bit;
				if (i < j)
				{
					(re[i], re[j]) = (re[j], re[i]);
					(im[i], im[j]) = (im[j], im[i]);
				}
			}
			for (int len = 2; len <= n; len <<= 1)
			{
				double ang = -2.0 * Math.PI / len;
				double wr = Math.Cos(ang), wi = Math.Sin(ang);
				for (int i = 0; i < n; i += len)
				{
					double cr = 1.0, ci = 0.0;
					for (int k = 0; k < len / 2; k++)
					{
						int a = i + k, b = i + k + len / 2;
						double tr = re[b] * cr - im[b] * ci, ti = re[b] * ci + im[b] * cr;
						re[b] = re[a] - tr;
						im[b] = im[a] - ti;
						re[a] += tr;
						im[a] += ti;
						double ncr = cr * wr - ci * wi;
						ci = cr * wi + ci * wr;
						cr = ncr;
					}
				}
			}
		}
	}

	// One device (any name). Start gives a clip that fills as Time.time advances, from the WAV named by UNITY_MIC_WAV
	// (mono mix, resampled to the asked frequency; silence after the file's end, or when no file is set).
	public static class Microphone
	{
		static Recording sCur;

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			End(deviceName);
			AudioClip clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			sCur = new Recording { mClip = clip, mLoop = loop, mStart = Time.time, mInput = ReadInput(frequency) };
			clip.mRecording = sCur;
			return clip;
		}
		public static void End(string deviceName)
		{
			if (sCur == null)
				return;
			sCur.Fill();
			sCur.mStopped = true;
			sCur = null;
		}
		public static bool IsRecording(string deviceName) { return sCur != null; }
		// The sample the recording writes next, within the clip.
		public static int GetPosition(string deviceName)
		{
			if (sCur == null)
				return 0;
			sCur.Fill();
			return sCur.mStopped ? 0 : sCur.mWritten % sCur.mClip.samples;
		}

		internal class Recording
		{
			internal AudioClip mClip;
			internal bool mLoop, mStopped;
			internal float mStart;
			internal float[] mInput;
			internal int mWritten;

			internal void Fill()
			{
				if (mStopped)
					return;
				int len = mClip.samples;
				int due = (int)((Time.time - mStart) * mClip.frequency);
				if (!mLoop && due >= len)
				{
					due = len;
					mStopped = true;
				}
				if (due <= mWritten || len == 0)
					return;
				for (int i = Math.Max(mWritten, due - len); i < due; i++)
					mClip.mData[i % len] = i < mInput.Length ? mInput[i] : 0f;
				mWritten = due;
			}
		}

		static float[] ReadInput(int frequency)
		{
			string path = Environment.GetEnvironmentVariable("UNITY_MIC_WAV");
			if (string.IsNullOrEmpty(path))
				return new float[0];
			try
			{
				return Resample(ReadWav(File.ReadAllBytes(path), out int rate), rate, frequency);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[Microphone] cannot read " + path + ": " + e.Message);
				return new float[0];
			}
		}

		// PCM16 WAV (RIFF), mixed down to mono in -1..1.
		static float[] ReadWav(byte[] b, out int rate)
		{
			if (b.Length < 12 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || System.Text.Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
				throw new InvalidDataException("not a RIFF WAVE file");
			int channels = 0, bits = 0, format = 0;
			rate = 0;
			for (int p = 12; p + 8 <= b.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4);
				int body = p + 8;
				if (id == "fmt ")
				{
					format = BitConverter.ToUInt16(b, body);
					channels = BitConverter.ToUInt16(b, body + 2);
					rate = BitConverter.ToInt32(b, body + 4);
					bits = BitConverter.ToUInt16(b, body + 14);
				}
				else if (id == "data")
				{
					if ((format != 1 && format != 0xFFFE) || bits != 16 || channels < 1)
						throw new InvalidDataException("only PCM 16-bit WAV is read");
					int frames = Math.Min(size, b.Length - body) / (2 * channels);
					float[] mono = new float[frames];
					for (int f = 0; f < frames; f++)
					{
						float sum = 0f;
						for (int c = 0; c < channels; c++)
							sum += BitConverter.ToInt16(b, body + (f * channels + c) * 2) / 32768f;
						mono[f] = sum / channels;
					}
					return mono;
				}
				p = body + size + (size & 1);
			}
			throw new InvalidDataException("no data chunk");
		}

		static float[] Resample(float[] src, int from, int to)
		{
			if (from == to || from <= 0 || src.Length == 0)
				return src;
			int n = (int)((long)src.Length * to / from);
			float[] dst = new float[n];
			for (int i = 0; i < n; i++)
			{
				double pos = (double)i * from / to;
				int j = (int)pos;
				float t = (float)(pos - j);
				dst[i] = j + 1 < src.Length ? src[j] * (1f - t) + src[j + 1] * t : src[Math.Min(j, src.Length - 1)];
			}
			return dst;
		}
	}
}
