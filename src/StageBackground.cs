/*
 * Scrolls a stage backdrop of two back layers and two parallax layers downward, with the parallax
 * pair moving twice as fast, and wraps each layer back up once it passes the bottom.
 * TransitionBackgroundIn picks the colour and sprites for the current match level and starts
 * scrolling. When an animator is assigned, it also shows the layers through a sprite mask that a
 * delayed coroutine removes. TransitionBackgroundOut masks the layers again, and the same
 * coroutine then hides them and stops scrolling. With staticBack set, only back1 is shown and
 * nothing scrolls.
 */
namespace Game {
    using System.Collections;
    using System.Collections.Generic;
    using Base;
    using UnityEngine;

    public class StageBackground : LevelMonoBehaviour {
    
    public Camera cam;
    public Color backgroundColor;
    
    /// <summary>
    /// Layer heights: each pair is placed one and two sizes above screenOutsideMinY, so together
    /// the pair tiles a span of twice the size.
    /// </summary>
    public float sizeBack;
    public float size2;
    public SpriteRenderer back1, back2, parallax1, parallax2;
    
    public bool staticBack;
    public List<Color> backgroundColors;
    public List<Sprite> back1Sprites, back2Sprites, parallax1Sprites, parallax2Sprites;
    
    public Animator transitionAnimator;
    
    public float speed;
    
    /// <summary>
    /// Set by the transitions; FixedUpdate scrolls only while this is true.
    /// </summary>
    public bool moving;
    
    void Awake(){
    	SetStartPos();
    	moving = false;
    }
    
    public void SetSpeed(float s){
    	speed = s;
    }
    
    void FixedUpdate(){
    	
    	if(!paused && !staticBack){
    		
	    	if(moving){
	    		
		    	// The step is rounded to hundredths, so a speed that gives a step below 0.005 per
		    	// fixed frame does not move the layers. Example: speed 3, a fixed step of 0.02 and
		    	// speedFactor 1 move the back layers -0.06 and the parallax layers -0.12.
		    	float back = Mathf.Round(-speed * Time.fixedDeltaTime * speedFactor * 100) / 100;
		    	float par = back * 2;
		    	
		    	float y = back1.gameObject.GetPosY();
		    	y += back;
		    	if(y < uiLogic.configUI.screenOutsideMinY){
		    		// The wrap keeps the overshoot. With screenOutsideMinY -10, sizeBack 5 and y
		    		// -10.06, the layer moves to -0.06, one full pair span higher, so the two
		    		// layers stay seamless.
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
    
    public void SetStartPos(){
    	// back1 is hidden even for a static backdrop, but its position is set only when the
    	// backdrop scrolls.
    	back1.gameObject.SetActive(false);
    	if(!staticBack){
    		
	    	back1.gameObject.SetPosY(uiLogic.configUI.screenOutsideMinY + sizeBack, false);
	    	
	    	back2.gameObject.SetActive(false);
	    	back2.gameObject.SetPosY(uiLogic.configUI.screenOutsideMinY + (sizeBack * 2), false);
	    	
	    	parallax1.gameObject.SetActive(false);
	    	parallax1.gameObject.SetPosY(uiLogic.configUI.screenOutsideMinY + size2, false);
	    	
	    	parallax2.gameObject.SetActive(false);
	    	parallax2.gameObject.SetPosY(uiLogic.configUI.screenOutsideMinY + (size2 * 2), false);
	    }
    }
    
    public void TransitionBackgroundIn(){
    	
		// Stopping coroutines first keeps a pending RemoveMaskInteraction from an earlier out
		// transition from hiding the layers that are about to be shown.
		StopAllCoroutines();
		
		SetStartPos();
    	
    	moving = true;
    	
    	// match_level is clamped into each list. A level of 7 with three colours uses the last
    	// colour, and a negative level uses the first.
    	int i = Mathf.Clamp(matchData.match_level, 0, backgroundColors.Count - 1);
    	cam.backgroundColor = backgroundColors[i];
    	
		// While the animator transition runs, layers are drawn only inside the mask. Without an
		// animator they are shown unmasked at once.
		SpriteMaskInteraction maskInt = (transitionAnimator != null) ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;

    	i = Mathf.Clamp(matchData.match_level, 0, back1Sprites.Count - 1);
		back1.sprite = back1Sprites[i];
    	back1.gameObject.SetActive(true);
		back1.maskInteraction = maskInt;
    	
    	if(!staticBack){
    		
	    	i = Mathf.Clamp(matchData.match_level, 0, back2Sprites.Count - 1);
			back2.sprite = back2Sprites[i];
	    	back2.gameObject.SetActive(true);
			back2.maskInteraction = maskInt;
	    	
	    	i = Mathf.Clamp(matchData.match_level, 0, parallax1Sprites.Count - 1);
			parallax1.sprite = parallax1Sprites[i];
	    	parallax1.gameObject.SetActive(true);
			parallax1.maskInteraction = maskInt;
	    	
	    	i = Mathf.Clamp(matchData.match_level, 0, parallax2Sprites.Count - 1);
			parallax2.sprite = parallax2Sprites[i];
	    	parallax2.gameObject.SetActive(true);
			parallax2.maskInteraction = maskInt;
	    	
	    }
    	
    	if(transitionAnimator != null){
    	
	    	transitionAnimator.gameObject.SetActive(true);
	    	transitionAnimator.SetInteger("AnimState", 1);
	    	StartCoroutine("RemoveMaskInteraction", false);
	   	
	   	}
    }
    
    public void TransitionBackgroundOut(){
    	
		StopAllCoroutines();
		
		SpriteMaskInteraction maskInt = (transitionAnimator != null) ? SpriteMaskInteraction.VisibleInsideMask : SpriteMaskInteraction.None;
		
		back1.maskInteraction = maskInt;
    	
    	if(!staticBack){
			back2.maskInteraction = maskInt;
			parallax1.maskInteraction = maskInt;
			parallax2.maskInteraction = maskInt;
		}
    	
    	if(transitionAnimator != null){
    	
			transitionAnimator.gameObject.SetActive(true);
	    	transitionAnimator.SetInteger("AnimState", 3);
	    	
	    }
    	
    	// Unlike the in transition, the hiding coroutine runs even without an animator, so the
    	// layers disappear 2.5 seconds later in either case.
    	StartCoroutine("RemoveMaskInteraction", true);
    }
    
    IEnumerator RemoveMaskInteraction(bool hide){
    	// WaitForSeconds uses scaled time, and the layers stay masked for these 2.5 seconds.
    	yield return new WaitForSeconds(2.5f);
    	
		back1.maskInteraction = SpriteMaskInteraction.None;
    	if(hide){
	    	back1.gameObject.SetActive(false);
    		moving = false;
    	}
    	
    	if(!staticBack){
    		
			back2.maskInteraction = SpriteMaskInteraction.None;
			parallax1.maskInteraction = SpriteMaskInteraction.None;
			parallax2.maskInteraction = SpriteMaskInteraction.None;
			
	    	if(hide){
		    	back2.gameObject.SetActive(false);
		    	parallax1.gameObject.SetActive(false);
		    	parallax2.gameObject.SetActive(false);
			}
		
		}
    	
    	if(transitionAnimator != null){
    	
	    	// hide true ends an out transition and sets AnimState 0; false ends an in transition
	    	// and sets 2. Either way the animator object is then switched off.
	    	if(hide){
				transitionAnimator.SetInteger("AnimState", 0);
			}else{
				transitionAnimator.SetInteger("AnimState", 2);
			}
	    	transitionAnimator.gameObject.SetActive(false);
	    	
	    }
    	
    }
}
}
