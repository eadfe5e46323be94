using System.Collections.Generic;
using Base;
using UnityEngine;

namespace Game
{
/// <summary>
/// Keeps the copies made of each effect prefab and reuses one that has finished playing, so
/// effects are not created and destroyed each time.
/// </summary>
public class ParticlesLogic : LevelMonoBehaviour
{
	public static ParticlesLogic instance = null;

	public ParticleSystem bulletReflect;

	public ParticleSystem bulletAbsorb;

	public ParticleSystem destroy;

	public ParticleSystem hit;

	public ParticleSystem shipLoseCoins;

	public ParticleSystem shipHeal;

	public ParticleSystem enemyLaserCharged;

	/// <summary>
	/// The copies of each prefab, keyed by the prefab and added on its first use. A copy is free
	/// once it stops playing, so the prefabs must not loop.
	/// </summary>
	Dictionary<ParticleSystem, List<ParticleSystem>> particles;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Must run before ShowParticles. Calling it again forgets the old copies.
	/// </summary>
	public void Init(){
		particles = new Dictionary<ParticleSystem, List<ParticleSystem>>();
	}

	/// <summary>
	/// Plays a free copy of prefab at pos, each particle taking a colour between color1 and
	/// color2. A new copy is made when every copy is still playing.
	/// </summary>
	public void ShowParticles(ParticleSystem prefab, Vector2 pos, Color color1, Color color2){
		ParticleSystem p = null;

		if(!particles.ContainsKey(prefab)){
			particles.Add(prefab, new List<ParticleSystem>());
		}

		foreach(ParticleSystem copy in particles[prefab]){
			if(!copy.isPlaying){
				p = copy;
				break;
			}
		}

		if(p == null){
			p = Instantiate(prefab);
			p.transform.SetParent(this.transform);
			particles[prefab].Add(p);
		}

		p.gameObject.SetActive(true);

		p.gameObject.SetPosXY(pos, false);

		ParticleSystem.MainModule main = p.main;
		main.startColor = new ParticleSystem.MinMaxGradient(color1, color2);

		p.Play();
	}
}
}
