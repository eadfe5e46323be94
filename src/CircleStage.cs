namespace Game {
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The ship runs round a circle of circleConfig.radius about the screen's centre, facing it,
    /// while rings widen out from the centre. angle is the ship's place on the circle in degrees;
    /// -90 is straight below the centre.
    /// </summary>
    public class CircleStage : StageBase {

        float angle;

        protected override List<EnemyBase> SpawnEnemy(EnemyBase enemyBase, EnemyPath path, bool infiniteLoop, int value){
    		CircleEnemy template = enemyBase.GetComponent<CircleEnemy>();

    		// Every ring starts at the centre; value turns it by that many degrees. path and
    		// infiniteLoop are not used.
    		CircleEnemy enemy = enemiesLogic.GetCircleEnemy(template, transform);
    		enemy.parentStage = this;
    		enemy.SetPosXY(GetCenter(), false);
    		enemy.ResetEnemy();
    		enemy.SetAngle(value);
    		return new List<EnemyBase>(){enemy};
        }

    	public override void InitStage(){
    		base.InitStage();

    		stageData.waitForEnemiesToStartPattern = config.circleConfig.waitForEnemiesToStarPattern;
    		stageData.waitTimeAfterEachPattern = config.circleConfig.waitTimeAfterEachPattern;

    	    background.SetSpeed(config.circleConfig.backgroundSpeed);

    		angle = -90;
    		UpdateShipPosition();

    		SoundManager.instance.PlayMusic(audioLogic.songOtherStage);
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

	    // Seen from below the centre, left turns the ship to the left, clockwise.
	    public override void HoldLeft(){
			base.HoldLeft();

    		angle -= Time.deltaTime * speedFactor * config.circleConfig.turnSpeed;
    		UpdateShipPosition();
	    }

	    public override void HoldRight(){
			base.HoldRight();

    		angle += Time.deltaTime * speedFactor * config.circleConfig.turnSpeed;
    		UpdateShipPosition();
	    }

    	void UpdateShipPosition(){
    		angle = Mathf.Repeat(angle, 360);
    		float rad = angle * Mathf.Deg2Rad;
    		ship.SetPosXY(GetCenter() + new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * config.circleConfig.radius, false);
    		ship.SetRotZ(angle + 90, false);
    	}

    	/// <summary>
    	/// The middle of the screen's outer area, which is the screen's centre when the outer
    	/// area reaches equally past each edge.
    	/// </summary>
    	Vector2 GetCenter(){
    		return new Vector2(uiLogic.configUI.screenWidth / 2, (uiLogic.configUI.screenOutsideMinY + uiLogic.configUI.screenOutsideMaxY) / 2);
    	}
    }
}
