/*
 * Advances every child particle system that was active at Start by unscaled frame time each
 * Update, so they keep moving while Time.timeScale is zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimulateParticlesOnPause : MonoBehaviour
{
	private List<ParticleSystem> particles = new List<ParticleSystem>();

	private void Start()
	{
		GetComponentsInChildren<ParticleSystem>( false, particles );
		particles.ForEach( x => x.Play( false ) );
	}

	private void Update()
	{
		for( int i = 0; i < particles.Count; i++ )
		{
			// Passes withChildren false because child systems are already in the list themselves.
			particles[i].Simulate( Time.unscaledDeltaTime, false, false );
		}
	}
}
