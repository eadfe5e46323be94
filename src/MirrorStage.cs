/*
 * Runs a stage where the player's ship is split into two halves, part1 and part2, that spread
 * apart or draw together around the horizontal screen centre as left or right is held. InitStage
 * sets the timing and background speed from the mirror config, starts the gap at its minimum and
 * places both halves. After that, HoldLeft and HoldRight change the gap every frame through
 * UpdateShipDistance. Enemies are spawned one at a time as MirrorEnemy instances that point back
 * to this stage.
 */
namespace Game {
    using System.Collections.Generic;
    using Base;
    using UnityEngine;

    public class MirrorStage : StageBase {
        public MirrorShip mirrorShip;
        public MirrorShip part1, part2;

        /// <summary>
        /// Half of the gap between the halves, kept between minDistance and maxDistance by
        /// UpdateShipDistance.
        /// </summary>
        float distance;
        float minDistance, maxDistance;

        protected override List<EnemyBase> SpawnEnemy(EnemyBase enemyBase, EnemyPath path, bool infiniteLoop, int value){
    		MirrorEnemy template = enemyBase.GetComponent<MirrorEnemy>();
		
    		// The template must carry a MirrorEnemy component. The enemy starts at the horizontal
    		// centre, just beyond the top outside edge plus the margin, and value becomes its
    		// pieces offset.
    		MirrorEnemy enemy = enemiesLogic.GetMirrorEnemy(template, transform);
    		enemy.mirrorStage = this;
    		enemy.parentStage = this;
    		enemy.SetPosXY(uiLogic.configUI.screenWidth / 2, uiLogic.configUI.screenOutsideMaxY + uiLogic.configUI.screenMargin, false);
    		enemy.ResetEnemy();		
			enemy.SetPiecesOffset(value);
    		return new List<EnemyBase>(){enemy};

        }

    	public override void InitStage(){
    		base.InitStage();
    		
    		stageData.waitForEnemiesToStartPattern = config.mirrorConfig.waitForEnemiesToStarPattern;
    		stageData.waitTimeAfterEachPattern = config.mirrorConfig.waitTimeAfterEachPattern;

    		minDistance = 0.2f;
    		
    	    background.SetSpeed(config.mirrorConfig.backgroundSpeed);
    		
    		maxDistance = config.mirrorConfig.maxDistance;
    		// The halves start as close as allowed and are placed at once, so their first frame is
    		// already correct.
    		distance = minDistance;
    		
    		UpdateShipDistance();
    		
    		SoundManager.instance.PlayMusic(audioLogic.songOtherStage);

			part2.piece.SetActive(false);
			part2.piece.TransitionIn();
			if(part2.trailParticles1!=null){
				part2.trailParticles1.Play();
			}

    	}

    	protected override void EndStage(){
    		
    		base.EndStage();

			part2.piece.TransitionOut();
			
    	}

	    public override void PressLeft(){
			base.PressLeft();
			
	    	if(stageData.stageStarted){
		        SoundManager.instance.PlaySound(audioLogic.shipCircleMove);
	    	}
	    }
    
	    public override void PressRight(){
			base.PressRight();
			
	    	if(stageData.stageStarted){
		        SoundManager.instance.PlaySound(audioLogic.shipCircleMove);
	    	}
	    }
    
	    public override void HoldLeft(){
			base.HoldLeft();
			
    		// Holding left shrinks the gap and holding right widens it, scaled by frame time so
    		// the rate does not depend on frame rate.
    		distance -= Time.deltaTime * speedFactor * config.mirrorConfig.expandSpeed;
    		UpdateShipDistance();
	    }
    
	    public override void HoldRight(){
			base.HoldRight();
    		
    		distance += Time.deltaTime * speedFactor * config.mirrorConfig.expandSpeed;
    		UpdateShipDistance();
	    }
    	
    	public void UpdateShipDistance(){
    		
    		// Example: a screen width of 10 and a distance of 0.2 put part1 at x 4.8 and part2 at
    		// x 5.2. Holding left at the minimum leaves them there.
    		distance = Mathf.Clamp(distance, minDistance, maxDistance);
    		
    		part1.SetPosX(uiLogic.configUI.screenWidth / 2 - distance, false);
    		part2.SetPosX(uiLogic.configUI.screenWidth / 2 + distance, false);
    		
    	}
    }
}
