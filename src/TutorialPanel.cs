/*
 * Drives a set of tutorial panels, one per stage, where each public Show method first clears
 * whatever is on screen through Show(true), then transitions its own panel in and sets that
 * panel's animator integer AnimState to a fixed value. Show is the shared entry point: on first
 * activation it switches every panel off outright, and otherwise it transitions them all out. The
 * Hold and Bars panels also schedule a delayed text swap with Invoke, and the CancelInvoke at the
 * top of Show keeps those swaps tied to the latest panel shown.
 */
using Base;
using UnityEngine;
using UnityEngine.UI;
namespace Game {
  public class TutorialPanel : LevelMonoBehaviour {
    [Header("Dodge")]
    public GameObject stageDodgePanel;
    public Animator stageDodgeAnimator;
    [Header("Mirror")]
    public GameObject stageMirrorPanel;
    public Animator stageMirrorAnimator;
    [Header("Circle")]
    public GameObject stageCirclePanel;
    public Animator stageCircleAnimator;
    [Header("Hold")]
    public GameObject stageMainHoldPanel;
    public Animator stageMainHoldAnimator;
    public Text stageMainHoldText1;
    public Text stageMainHoldText2;
    [Header("Shoot")]
    public GameObject stageMainShootPanel;
    public Animator stageMainShootAnimator;
    [Header("Shield")]
    public GameObject stageMainShieldPanel;
    public Animator stageMainShieldAnimator;
    [Header("Bars")]
    public GameObject stageMainBarsPanel;
    public Image stageMainBarsAmmoArrow;
    public Image stageMainBarsShieldArrow;
    public Image stageMainBarsHealthArrow;
    public Text stageMainBarsAmmo;
    public Text stageMainBarsShield;
    public Text stageMainBarsHealth;
    public Text stageMainBarsText1;
    public Text stageMainBarsText2;
    [Header("Charge")]
    public GameObject stageMainChargePanel;
    public Animator stageMainChargeAnimator;

    public void Show(bool show) {
      // Invoke schedules on this MonoBehaviour, so CancelInvoke drops any pending text swap. Every
      // show or hide fades the current panels out, and a swap left pending could fire later and
      // fade text in early or after hiding.
      CancelInvoke();
      if (show) {
        // None of the panels is visible while this object is inactive, so they are switched off
        // directly instead of transitioned out, leaving each Show method to bring in exactly one
        // panel.
        if (!gameObject.activeSelf) {
          gameObject.SetActive(true);
          // deactivate all panels
          stageMainHoldPanel.gameObject.SetActive(false);
          stageMainShootPanel.gameObject.SetActive(false);
          stageMainShieldPanel.gameObject.SetActive(false);
          stageMainBarsPanel.gameObject.SetActive(false);
          stageMainChargePanel.gameObject.SetActive(false);
          stageDodgePanel.gameObject.SetActive(false);
          stageMirrorPanel.gameObject.SetActive(false);
          stageCirclePanel.gameObject.SetActive(false);
        }
        else {
          HideAllPanels();
        }
      }
      else {
        // Hiding only transitions the panels out; this object itself stays active, so a later
        // Show(true) takes the HideAllPanels path rather than the direct reset above.
        HideAllPanels();
      }
    }

    public void HideAllPanels() {
      stageMainHoldPanel.TransitionOut();
      stageMainShootPanel.TransitionOut();
      stageMainShieldPanel.TransitionOut();
      stageMainBarsPanel.TransitionOut();
      stageMainChargePanel.TransitionOut();
      stageDodgePanel.TransitionOut();
      stageMirrorPanel.TransitionOut();
      stageCirclePanel.TransitionOut();
    }

    public void ShowDodgePanel() {
      // Show(true) must come before TransitionIn, because Show transitions every panel out, this
      // one included, and calling it afterwards would hide the panel just requested.
      Show(true);
      stageDodgePanel.TransitionIn();
      stageDodgeAnimator.SetInteger("AnimState", 5);
    }

    public void ShowMirrorPanel() {
      Show(true);
      stageMirrorPanel.TransitionIn();
      stageMirrorAnimator.SetInteger("AnimState", 5);
    }

    public void ShowCirclePanel() {
      Show(true);
      stageCirclePanel.TransitionIn();
      stageCircleAnimator.SetInteger("AnimState", 5);
    }

    public void ShowMainHoldPanel() {
      Show(true);
      // Both texts are reset here because a swap from an earlier showing leaves text 1
      // transitioned out and text 2 transitioned in.
      stageMainHoldText1.gameObject.SetActive(true);
      stageMainHoldText2.gameObject.SetActive(false);
      stageMainHoldPanel.TransitionIn();
      stageMainHoldAnimator.SetInteger("AnimState", 0);
      // After 4 seconds text 1 fades out and text 2 fades in. Show drops a swap still pending
      // from an earlier show, so a repeat call starts the 4 seconds afresh.
      Invoke("ChangeMainHoldPanelText", 4f);
    }

    void ChangeMainHoldPanelText() {
      stageMainHoldText1.gameObject.TransitionOut();
      stageMainHoldText2.gameObject.TransitionIn();
    }

    public void ShowMainShootPanel() {
      Show(true);
      stageMainShootPanel.TransitionIn();
      stageMainShootAnimator.SetInteger("AnimState", 4);
    }

    public void ShowMainShieldPanel() {
      Show(true);
      stageMainShieldPanel.TransitionIn();
      stageMainShieldAnimator.SetInteger("AnimState", 1);
    }

    public void ShowMainBarsPanel() {
      Show(true);
      // The arrows, values and text 1 are reactivated because ChangeMainBarsPanelText transitioned
      // them out on a previous showing; text 2 starts off until the swap.
      stageMainBarsText1.gameObject.SetActive(true);
      stageMainBarsAmmoArrow.gameObject.SetActive(true);
      stageMainBarsShieldArrow.gameObject.SetActive(true);
      stageMainBarsHealthArrow.gameObject.SetActive(true);
      stageMainBarsAmmo.gameObject.SetActive(true);
      stageMainBarsShield.gameObject.SetActive(true);
      stageMainBarsHealth.gameObject.SetActive(true);
      stageMainBarsText2.gameObject.SetActive(false);
      stageMainBarsPanel.TransitionIn();
      // Five seconds later the arrows, values and text 1 go out and text 2 comes in. Unlike the
      // other stages, Bars has no Animator to set.
      Invoke("ChangeMainBarsPanelText", 5f);
    }

    void ChangeMainBarsPanelText() {
      stageMainBarsText1.gameObject.TransitionOut();
      stageMainBarsAmmoArrow.gameObject.TransitionOut();
      stageMainBarsShieldArrow.gameObject.TransitionOut();
      stageMainBarsHealthArrow.gameObject.TransitionOut();
      stageMainBarsAmmo.gameObject.TransitionOut();
      stageMainBarsShield.gameObject.TransitionOut();
      stageMainBarsHealth.gameObject.TransitionOut();
      stageMainBarsText2.gameObject.TransitionIn();
    }

    public void ShowMainChargePanel() {
      Show(true);
      stageMainChargePanel.TransitionIn();
      stageMainChargeAnimator.SetInteger("AnimState", 3);
    }
  }
}
