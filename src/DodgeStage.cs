namespace Game {
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The ship slides along its row, between one padding in from either side of the screen,
    /// while obstacles fall towards it.
    /// </summary>
    public class DodgeStage : StageBase {

        protected override List<EnemyBase> SpawnEnemy(EnemyBase enemyBase, EnemyPath path, bool infiniteLoop, int value){
    		DodgeEnemy template = enemyBase.GetComponent<DodgeEnemy>();

    		// Every obstacle starts at the horizontal centre, one margin above the top edge; the
    		// template's pieces make the gaps. path, infiniteLoop and value are not used.
    		DodgeEnemy enemy = enemiesLogic.GetDodgeEnemy(template, transform);
    		enemy.parentStage = this;
    		enemy.SetPosXY(uiLogic.configUI.screenWidth / 2, uiLogic.configUI.screenOutsideMaxY + uiLogic.configUI.screenMargin, false);
    		enemy.ResetEnemy();
    		return new List<EnemyBase>(){enemy};
        }

    	public override void InitStage(){
    		base.InitStage();

    		stageData.waitForEnemiesToStartPattern = config.dodgeConfig.waitForEnemiesToStarPattern;
    		stageData.waitTimeAfterEachPattern = config.dodgeConfig.waitTimeAfterEachPattern;

    	    background.SetSpeed(config.dodgeConfig.backgroundSpeed);

    		ship.SetPosX(uiLogic.configUI.screenWidth / 2, false);

    		SoundManager.instance.PlayMusic(audioLogic.songOtherStage);
    	}

	    public override void PressLeft(){
			base.PressLeft();

	    	if(stageData.stageStarted){
		        SoundManager.instance.PlaySound(audioLogic.shipDodgeMove);
	    	}
	    }

	    public override void PressRight(){
			base.PressRight();

	    	if(stageData.stageStarted){
		        SoundManager.instance.PlaySound(audioLogic.shipDodgeMove);
	    	}
	    }

	    public override void HoldLeft(){
			base.HoldLeft();

    		MoveShip(-Time.deltaTime * speedFactor * config.dodgeConfig.moveSpeed);
	    }

	    public override void HoldRight(){
			base.HoldRight();

    		MoveShip(Time.deltaTime * speedFactor * config.dodgeConfig.moveSpeed);
	    }

    	/// <summary>
    	/// Clamped, so a long frame only pins the ship at the side and never pushes it off.
    	/// </summary>
    	void MoveShip(float dx){
    		float x = Mathf.Clamp(ship.GetPosX() + dx, uiLogic.configUI.screenPadding, uiLogic.configUI.screenWidth - uiLogic.configUI.screenPadding);
    		ship.SetPosX(x, false);
    	}
    }
}
