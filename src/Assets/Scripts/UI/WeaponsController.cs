/*
 * Manages the in-match weapon buttons and keeps one weapon selected at a time. After a short delay
 * it wires each button's click and buy callbacks and selects the Standard weapon. It then forwards
 * weapon choices and buy requests to whoever subscribes to its two actions. Update mirrors the
 * selected weapon's refill progress in one shared image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Tutorial;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class WeaponsController : MonoBehaviour
    {
        public UiWeapon[] Weapons;

        public Image CurrentBoosterRefillImage;

        public Action<TanksMP.WeaponType> OnChangeWeaponAction;

        public Action<TanksMP.WeaponType> OnBuyBoosterClick;
        private TanksMP.GameManager _gameManager;

        private void Start()
        {
            _gameManager = TanksMP.GameManager.GetInstance();
            // Wiring happens half a second after Start, so clicks before then are not routed
            // through this controller.
            StartCoroutine(DelayInit());
        }

        private IEnumerator DelayInit()
        {
            yield return new WaitForSeconds(0.5f);
            for (int i = 0; i < Weapons.Length; i++)
            {
                Weapons[i].OnClickAction += OnChangeWeapon;
                Weapons[i].OnBuyClickAction += OnBuyClickAction;
                if (Weapons[i].Type==TanksMP.WeaponType.Standard)
                {
                    Weapons[i].SetSelected(true, true);
                }
                else
                {
                    Weapons[i].SetSelected(false, false);
                }
                
            }
        }

        public void SetViewForState(TanksMP.PlayerState state)
        {
            for (int i = 0; i < Weapons.Length; i++)
            {
                Weapons[i].SetViewForState(state);
            }
        }

        private void OnBuyClickAction(TanksMP.WeaponType weaponType)
        {
            if(OnBuyBoosterClick!=null)
                OnBuyBoosterClick(weaponType);
        }

        private void OnChangeWeapon(TanksMP.WeaponType weaponType)
        {
            // FirstAid is used without becoming the selected weapon, so the selection stays where
            // it was. Every click still completes the tutorial step and is forwarded.
            if (weaponType != TanksMP.WeaponType.FirstAid)
            {
                for (int i = 0; i < Weapons.Length; i++)
                {
                    Weapons[i].SetSelected(Weapons[i].Type == weaponType, false);
                }
            }

            _gameManager.ui.CompleteTutorialStep(TutorialStepType.SelectOtherBooster);
            if (OnChangeWeaponAction != null)
            {
                OnChangeWeaponAction(weaponType);
            }

        }

        /// <summary>
        /// Starts the refill on every weapon except FirstAid, whatever type is passed.
        /// </summary>
        public void StartRefillCurrentBooster(TanksMP.WeaponType type)
        {
            for (int i = 0; i < Weapons.Length; i++)
            {
                if (Weapons[i].Type != TanksMP.WeaponType.FirstAid)
                {
                    Weapons[i].StartRefillBooster();
                }
            }
        }

        public void StopRefill()
        {
            for (int i = 0; i < Weapons.Length; i++)
            {
                Weapons[i].StopRefill();
            }
        }

        private void Update()
        {
            bool isRefilling = false;
            for (int i = 0; i < Weapons.Length; i++)
            {
                // Only the first weapon that is both selected and refilling drives the shared
                // image; if none is, the image is hidden.
                if (Weapons[i].IsSelected() && Weapons[i].IsRefilling())
                {
                    CurrentBoosterRefillImage.fillAmount = Weapons[i].FillAmount;
                    isRefilling = true;
                    break;
                }
            }
            CurrentBoosterRefillImage.enabled = isRefilling;
        }
    }
}
