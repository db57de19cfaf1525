/*
 * Drives the thruster particle effects: Awake sorts the child particle systems by name into
 * thrusters, sparks and low-fuel, and stops each one. ActivateFlame and DisableFlame switch the
 * object and the systems together. While active, Update lengthens or shortens the thruster
 * lifetime according to isThrusting, which is set through SetThursting.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flame : MonoBehaviour {

	private List<ParticleSystem> miniThrusterSystems;
	public ParticleSystem lowFuelSystem;
	private ParticleSystem sparksSystem;
	private bool isActive;
	public bool canLowFuel;
	public bool isThrusting;
	void Awake() { 
		miniThrusterSystems = new List<ParticleSystem>();
	
		foreach(ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) {
			// A name matching several patterns lands in several roles; for Sparks and LowFuel the
			// last match wins.
			if(system.name.Contains("Thruster") || system.name.Contains("Dust")) {
				miniThrusterSystems.Add(system);
			}
			 if(system.name.Contains("Sparks") ) {
				sparksSystem = system;
			}
			 if(system.name.Contains("LowFuel") ) {
				lowFuelSystem = system;
			}
			system.Stop();	
		}
		canLowFuel = false;
		isActive = false;
	}
	public void DisableFlame( ){
		SetThrusters(false);
		gameObject.SetActive(false);
	}
	public void ActivateFlame() { 
		gameObject.SetActive(true);
		SetThrusters(true);
	}

	public void SetThrusters(bool enable) {
		if(enable) {
			foreach(ParticleSystem system in miniThrusterSystems) {
				system.Play();
			}
			sparksSystem.Play();
			if(canLowFuel) {
				lowFuelSystem.Play();
			}
			isActive = true;
		} else {
			foreach(ParticleSystem system in miniThrusterSystems) {
				// Resets lifetime so the next activation starts with short thrusters.
				system.startLifetime = 0.1f;
				system.Stop();
			}
			sparksSystem.Stop();
			lowFuelSystem.Stop();
			isActive = false;
			isThrusting = false;
		}
	}
	void Update() {
		SetThrusterLength();
	}

	public void SetThursting(bool thrusting) {
		isThrusting = thrusting;
	}

	public void SetThrusterLength() {
		if(!isActive) return;
		foreach(ParticleSystem system in miniThrusterSystems) {
			if(isThrusting){
				// Lifetime grows 0.5 per second until it passes 0.25 and shrinks 0.05 per second
				// down to about 0.1, so a full shrink from 0.25 takes roughly three seconds.
				if(system.startLifetime <=0.25f) {
					system.startLifetime += 0.5f*Time.deltaTime;
				}
			}
			else {
				if(system.startLifetime >=0.1f) {
					system.startLifetime -= 0.05f*Time.deltaTime;
				}
			}
		}
	}
}
