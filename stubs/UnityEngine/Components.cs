// Stands in for the Unity engine: audio, animation, particles, renderers and lightmaps, kept as plain state.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return samples / (float)frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			clip.data = new float[lengthSamples * channels];
			return clip;
		}

		// Copies from offsetSamples on, as far as the clip reaches.
		public bool GetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(this.data, start, data, 0, Math.Max(0, Math.Min(data.Length, this.data.Length - start)));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(data, 0, this.data, start, Math.Max(0, Math.Min(data.Length, this.data.Length - start)));
			return true;
		}
	}

	// Plays until its clip's length has passed (without a clip, on and on).
	public class AudioSource : Behaviour
	{
		bool playing;
		float endTime;
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get { return playing && (clip == null || Time.time < endTime); } }

		public void Play()
		{
			playing = true;
			endTime = Time.time + (clip == null ? 0 : clip.length);
		}
	}

	public class Animator : Behaviour
	{
		public string currentState { get; private set; }   // ours: the state last played
		public void Play(string stateName) { currentState = stateName; }
	}

	public class ParticleSystem : Component
	{
		public int particleCount { get; private set; }
		/// <summary>
		/// In this stub the count only grows, since no particle ever dies; in Unity, particleCount
		/// falls as particles reach the end of their lifetime.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Renderer : Component
	{
		Material mat;
		public Material material
		{
			get { return mat ?? (mat = new Material("Shader \"Diffuse\" {}")); }
			set { mat = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class LightmapData
	{
		public Texture2D lightmapFar;
		public Texture2D lightmapNear;
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
}
