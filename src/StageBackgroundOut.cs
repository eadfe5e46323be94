/*
 * Plays an out transition on a copy of a StageBackground. SetData takes the source's speed,
 * sprites, layer sizes and current layer heights, so the copy starts where the source layers stand
 * and scrolls at the same speed. It then shows the copy under a sprite mask while the animator
 * runs. After 2.5 seconds the coroutine hides every layer, resets the animator and stops
 * scrolling. Scrolling and wrapping follow the same rules as in StageBackground.
 */
namespace Game {
    using System.Collections;
    using System.Collections.Generic;
    using Base;
    using UnityEngine;

    public class StageBackgroundOut : LevelMonoBehaviour {
    
    /// <summary>
    /// Source backdrop. It has to be assigned before SetData is called, because SetData reads it
    /// straight away.
    /// </summary>
    public StageBackground data;
    
    public SpriteRenderer back1, back2, parallax1, parallax2;
    
    public Animator transitionAnimator;
    
    float speed;
    
    float size2;
    float sizeBack;
    
    bool moving;
    
    void Awake(){
    	moving = false;
    }
    
    /// <summary>
    /// Values are copied at call time, so later changes to the source's fields do not reach the
    /// copy.
    /// </summary>
    public void SetData(){
    	
    	speed = data.speed;
    	
	    back1.sprite = data.back1.sprite;
    	back2.sprite = data.back2.sprite;
	    parallax1.sprite = data.parallax1.sprite;
    	parallax2.sprite = data.parallax2.sprite;
	    
	    sizeBack = data.sizeBack;
	    size2 = data.size2;
    	
    	// Heights are copied before TransitionBackgroundOut shows the layers, so the copy appears
    	// exactly over the source layers.
    	back1.gameObject.SetPosY(data.back1.gameObject.GetPosY(), false);
    	back2.gameObject.SetPosY(data.back2.gameObject.GetPosY(), false);
    	parallax1.gameObject.SetPosY(data.parallax1.gameObject.GetPosY(), false);
    	parallax2.gameObject.SetPosY(data.parallax2.gameObject.GetPosY(), false);
    	
    	TransitionBackgroundOut();
    }
    
    void FixedUpdate(){
    	
    	if(!paused){
    		
	    	if(moving){
	    		
		    	// Same rounding to hundredths as in StageBackground. With speed 3, a fixed step of
		    	// 0.02 and speedFactor 1, each back layer moves -0.06 and each parallax layer
		    	// -0.12 per fixed frame.
		    	float back = Mathf.Round(-speed * Time.fixedDeltaTime * speedFactor * 100) / 100;
		    	float par = back * 2;
		    	
		    	float y = back1.gameObject.GetPosY();
		    	y += back;
		    	if(y < uiLogic.configUI.screenOutsideMinY){
		    		// A layer that passes screenOutsideMinY is moved up by twice its size, keeping
		    		// the overshoot.
		    		y = uiLogic.configUI.screenOutsideMinY + (sizeBack * 2) - Mathf.Abs(uiLogic.configUI.screenOutsideMinY - y);
		    	}
		    	back1.gameObject.SetPosY(y, false);
		    	
		    	y = back2.gameObject.GetPosY();
		    	y += back;
		    	if(y < uiLogic.configUI.screenOutsideMinY){
		    		y = uiLogic.configUI.screenOutsideMinY + (sizeBack * 2) - Mathf.Abs(uiLogic.configUI.screenOutsideMinY - y);
		    	}
		    	back2.gameObject.SetPosY(y, false);
		    	
		    	y = parallax1.gameObject.GetPosY();
		    	y += par;
		    	if(y < uiLogic.configUI.screenOutsideMinY){
		    		y = uiLogic.configUI.screenOutsideMinY + (size2 * 2) - Mathf.Abs(uiLogic.configUI.screenOutsideMinY - y);
		    	}
		    	parallax1.gameObject.SetPosY(y, false);
		    	
		    	y = parallax2.gameObject.GetPosY();
		    	y += par;
		    	if(y < uiLogic.configUI.screenOutsideMinY){
		    		y = uiLogic.configUI.screenOutsideMinY + (size2 * 2) - Mathf.Abs(uiLogic.configUI.screenOutsideMinY - y);
		    	}
		    	parallax2.gameObject.SetPosY(y, false);
		    	
	    	}
	    	
	    }
    	
    }
    
    public void TransitionBackgroundOut(){
    	
		// Stopping coroutines first restarts the 2.5 second timer if this is called again before
		// the previous timer ends.
		StopAllCoroutines();
    	
    	// A static backdrop neither scrolls nor shows its second and parallax layers.
    	moving = !data.staticBack;
    	
		back1.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    	back1.gameObject.SetActive(true);
    	
		back2.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    	back2.gameObject.SetActive(!data.staticBack);
    	
		parallax1.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    	parallax1.gameObject.SetActive(!data.staticBack);
    	
		parallax2.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
    	parallax2.gameObject.SetActive(!data.staticBack);
    	
    	// Unlike StageBackground, the animator is used here without a null check, so
    	// transitionAnimator has to be assigned.
    	transitionAnimator.gameObject.SetActive(true);
    	
    	transitionAnimator.SetInteger("AnimState", 1);
    	
    	StartCoroutine("RemoveMaskInteraction");
    }
    
    IEnumerator RemoveMaskInteraction(){
    	yield return new WaitForSeconds(2.5f);
    	
		// All four layers are hidden here, including those that were never shown for a static
		// backdrop.
		back1.maskInteraction = SpriteMaskInteraction.None;
    	back1.gameObject.SetActive(false);
    	
		back2.maskInteraction = SpriteMaskInteraction.None;
    	back2.gameObject.SetActive(false);
		
		parallax1.maskInteraction = SpriteMaskInteraction.None;
    	parallax1.gameObject.SetActive(false);
    	
		parallax2.maskInteraction = SpriteMaskInteraction.None;
    	parallax2.gameObject.SetActive(false);
    	
    	transitionAnimator.SetInteger("AnimState", 0);
    	transitionAnimator.gameObject.SetActive(false);
    	
    	// Scrolling ends together with the hiding.
    	moving = false;
    }
}
}
