/*
 * Base for player ship pieces. It picks the sprite from the remaining health and plays
 * particle-and-sound effects for hits, destruction, coin loss and healing. On each unpaused
 * FixedUpdate it runs a glide animation that mixes two random-speed oscillators with a tilt driven
 * by the stage's left and right input, and writes the result onto the piece transform.
 */
namespace Game {
    using Base;
    using UnityEngine;

    public abstract class ShipBase : LevelMonoBehaviour {
        
        public StageBase stage;
        
        [Header("Sprites")]
        public GameObject piece;
        public SpriteRenderer spriteRenderer;
        public Sprite healthySprite, damagedSprite, veryDamagedSprite;
        
        public Color hitColor1, hitColor2;
        public Color coinColor1, coinColor2;
        public Color healColor1, healColor2;
        
        [Header("Fade")]
        public BaseSimpleEffects2D simpleEffect;
        
        [Header("Trail")]
        public ParticleSystem trailParticles1;
        
        public virtual void UpdateSprite(){
        
        	// Health above 2 shows the healthy sprite, above 1 up to 2 the damaged one, and
        	// anything lower, including zero or negative, the very damaged one.
        	if(matchData.ship_health > 2){
        		spriteRenderer.sprite = healthySprite;
        	}else if(matchData.ship_health > 1){
        		spriteRenderer.sprite = damagedSprite;
        	}else{
        		spriteRenderer.sprite = veryDamagedSprite;
        	}
        }
        
        public virtual void ShowDestroyEffect(){
        	particlesLogic.ShowParticles(particlesLogic.destroy, GetPosXY(), hitColor1, hitColor2);
        	SoundManager.instance.PlaySound(audioLogic.shipDestroy);
        }
        
        public virtual void ShowHitEffect(){
        	particlesLogic.ShowParticles(particlesLogic.hit, GetPosXY(), hitColor1, hitColor2);
        	SoundManager.instance.PlaySound(audioLogic.shipHit);
        }
        
        public virtual void ShowLoseCoinsEffect(){
        	particlesLogic.ShowParticles(particlesLogic.shipLoseCoins, GetPosXY(), coinColor1, coinColor2);
        	SoundManager.instance.PlaySound(audioLogic.shipLoseCoins);
        }
        
        public void ShowHealEffect(){
        	particlesLogic.ShowParticles(particlesLogic.shipHeal, GetPosXY(), healColor1, healColor2);
        	SoundManager.instance.PlaySound(audioLogic.shipHeal);
        }
        
        public virtual void StartFlashEffect(){
        	// The flash lasts half of the configured invincibility time.
        	simpleEffect.StartEffect(BaseSimpleEffects2D.EffectType.flash, 2, config.game_invincibleTime / 2);
        }
        
        public virtual void StopFlashEffect(){
        	simpleEffect.Stop();
        }
        
        /// <summary>
        /// Glide state: glideWave and tiltWave each drift between about -1 and 1, and the two flags
        /// hold the direction each one is currently moving.
        /// </summary>
        float glideWave;
        bool glideWaveLeft;
        float rotZ;
        float tiltWave;
        bool tiltWaveUp;
        
        protected virtual void FixedUpdate(){
        	
        	if(!paused){
        		
        		UpdateGlide();
        		
        	}
        }
        
        protected virtual void UpdateGlide(){
	    	
	    	// Each wave moves by a random fraction of the frame step and turns only after passing
	    	// its bound, so it can overshoot slightly past -1 or 1.
	    	if(tiltWaveUp){
	    		tiltWave -= Time.fixedDeltaTime * speedFactor * Random.value;
	    		if(tiltWave < -1){
	    			tiltWaveUp = false;
	    		}
	    	}else{
	    		tiltWave += Time.fixedDeltaTime * speedFactor * Random.value;
	    		if(tiltWave > 1){
	    			tiltWaveUp = true;
	    		}
	    	}
	    	
	    	if(glideWaveLeft){
	    		glideWave -= Time.fixedDeltaTime * speedFactor * Random.value;
	    		if(glideWave < -1){
	    			glideWaveLeft = false;
	    		}
	    	}else{
	    		glideWave += Time.fixedDeltaTime * speedFactor * Random.value;
	    		if(glideWave > 1){
	    			glideWaveLeft = true;
	    		}
	    	}
	    	
	    	float x = 0;
	    	
	    	// On NORMAL stages rotZ is left as it is. On the mirror stage, part1 leans with the
	    	// input and any other ship leans the opposite way, so the halves mirror each other.
	    	// Other stages lean against the input. Pressing both directions or neither targets
	    	// zero.
	    	if(stage.stageType != StageType.NORMAL){
	    		
	    		if(stage.stageType == StageType.MIRROR){
	    			if(stage.stageData.rightPressed && !stage.stageData.leftPressed){
	    				x = (this == levelLogic.mirrorStage.part1) ? 1 : -1;
	    			}else if(stage.stageData.leftPressed && !stage.stageData.rightPressed){
	    				x = (this == levelLogic.mirrorStage.part1) ? -1 : 1;
	    			}
	    		}else if(stage.stageData.rightPressed && !stage.stageData.leftPressed){
	    			x = -1;
	    		}else if(stage.stageData.leftPressed && !stage.stageData.rightPressed){
	    			x = 1;
	    		}
	    		
	    		// rotZ eases toward 20, -20 or 0 at 200 units per second times speedFactor, so a
	    		// full swing from -20 to 20 takes 0.2 seconds at speedFactor 1.
	    		rotZ = Mathf.MoveTowards(rotZ, x * 20, Time.fixedDeltaTime * speedFactor * 200f);
	    		
	    	}
        	
        	// Example: tiltWave 1 and glideWave 0 give a local offset of (0, 0.3), an extra Z
        	// rotation of 3 and a scale of 1.06.
        	piece.SetRotY(rotZ + (glideWave * 15), false);
        	piece.transform.localPosition = new Vector3(glideWave * 0.15f, tiltWave * 0.3f, 0);
        	piece.SetRotZ(rotZ + (tiltWave * 3), false);
        	piece.SetScaleXY(1 + (tiltWave * 0.06f), 1 + (tiltWave * 0.06f), false);
        	
        }
    }
}
