/*
 * Adds the main stage's visuals to the base ship: a shield sprite whose opacity follows the
 * remaining shield, and a two-step charge effect. Each has a sound that starts and stops with it.
 * MainStage calls these every frame, so the Show methods only toggle objects or start sounds when
 * the state changes.
 */
using Base;
using UnityEngine;

namespace Game
{
    public class MainShip : ShipBase
    {
        [Header("Charge")]
        public GameObject barrel;
        public GameObject charging1VFX;
        public GameObject charging2VFX;
        [Header("Shield")]
        public GameObject shield;
        public GameObject extraShield;
        public SpriteRenderer shieldSpriteRenderer;
        public GameObject shieldCue;
        

        public void ShowShieldEffect(float percent)
        {
            // Maps percent 0..1 onto alpha 0.3..1, so half shield gives 0.65 and an empty shield
            // stays faintly visible.
            float alpha = 0.3f + (percent * 0.7f);
            shieldSpriteRenderer.color = new Color(shieldSpriteRenderer.color.r, shieldSpriteRenderer.color.g, shieldSpriteRenderer.color.b, alpha);

            if (!shield.activeSelf)
            {
                shield.SetActive(true);
                SoundManager.instance.PlaySound(audioLogic.shipShield);
            }
        }

        public void HideShieldEffect()
        {
            SoundManager.instance.StopSound(audioLogic.shipShield);
            shield.SetActive(false);
        }

        public void ShowChargingEffect(bool charged)
        {
            // Shows the first charge stage until charged, then swaps to the second. The charge
            // sound starts only on entering the first stage.
            if (!charged && !charging1VFX.activeSelf)
            {
                charging1VFX.gameObject.SetActive(true);
                charging2VFX.gameObject.SetActive(false);
                SoundManager.instance.PlaySound(audioLogic.shipCharge);
            }
            else if (charged && !charging2VFX.activeSelf)
            {
                charging1VFX.gameObject.SetActive(false);
                charging2VFX.gameObject.SetActive(true);
            }
        }

        public void HideChargingEffect()
        {
            charging1VFX.gameObject.SetActive(false);
            charging2VFX.gameObject.SetActive(false);
            SoundManager.instance.StopSound(audioLogic.shipCharge);
        }
    }
}
