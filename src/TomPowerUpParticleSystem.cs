/*
 * Drives the particle effect shown on the player during a power-up, tinting it per kind before
 * playing; it stays stopped from Awake until SetPowerup is called.
 */
using UnityEngine;

public class TomPowerUpParticleSystem : MonoBehaviour {

	public enum powerupParticleType {Slowmo, Bottle, Magnet};

	private ParticleSystem powerupParticleSystem;

	void Awake()
	{
		powerupParticleSystem = GetComponent<ParticleSystem>();
		DisablePowerupParticle();
	}

	public void SetPowerup(powerupParticleType particleType)
	{
		switch(particleType)
		{
		case powerupParticleType.Bottle:
			// startColor affects newly emitted particles.
			powerupParticleSystem.startColor = GameParameters.COLOR_BLUE;
			break;
		case powerupParticleType.Magnet:
			powerupParticleSystem.startColor = GameParameters.COLOR_RED;
			break;
		case powerupParticleType.Slowmo:
			powerupParticleSystem.startColor = GameParameters.COLOR_YELLOW;
			break;
		}
		powerupParticleSystem.Play();
	}

	public void DisablePowerupParticle()
	{
		powerupParticleSystem.Stop();
	}

}
