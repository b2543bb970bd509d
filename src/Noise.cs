/*
 * Produces a smooth random signal: each Update moves a random start point along the diagonal by
 * speed times frame time and samples Perlin noise there.
 */
using System;
using UnityEngine;

class Noise {

	private Vector2 seed;
	private float speed;

	public Noise(float speed) {
		this.seed = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
		this.speed = speed;
	}
	public float Update() {
		seed += Vector2.one * speed * Time.deltaTime;
		// Maps the noise value of about 0..1 to about -1..1.
		return Mathf.PerlinNoise(seed.x, seed.y) * 2 - 1;
	}

}
