using UnityEngine;

/// <summary>
/// Setters return this, so options can be chained in one expression.
/// </summary>
public class LeanAudioOptions
{
	public Vector3[] vibrato;
	public int frequencyRate = 44100; // this is the rate of the sample for generating oscillation

	public LeanAudioOptions() {}

	public LeanAudioOptions setFrequency(int frequencyRate) {
		this.frequencyRate = frequencyRate;
		return this;
	}

	public LeanAudioOptions setVibrato(Vector3[] vibrato) {
		this.vibrato = vibrato;
		return this;
	}
}
