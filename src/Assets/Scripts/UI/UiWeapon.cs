/*
 * One booster or weapon button on the in-game bar. It shows the stored amount from ProgressManager
 * and forwards select and buy clicks through OnClickAction and OnBuyClickAction. For first aid it
 * runs a refill countdown. Start reads the amount, definition and level, wires the buttons and
 * subscribes to OnBoostersChanged, which updates the view for this type only; OnDestroy removes
 * that subscription. Update counts the refill down and, at zero, calls StopRefill, which makes
 * selection possible again.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class UiWeapon : MonoBehaviour
    {
        public WeaponType Type;
        public Button SelectButton;
        public Image SelectedImage;
        public Button AddButton;
        public Text Amount;
        public GameObject RefillObject;
        public Image RefillImage;
        public Text RefillText;
        public Animation Animation;
        public AudioClip ReadyAudio;

        /// <summary>
        /// Remaining refill fraction, going from 1 down to 0 while refilling.
        /// </summary>
        [HideInInspector]
        public float FillAmount;
        public Action<WeaponType> OnClickAction;
        public Action<WeaponType> OnBuyClickAction;

        private int _currentAmount;
        private ProgressManager _progressManager;

        private BoosterDefinition _definition;
        private bool _refilling;
        private float _currentRefill;
        private float _refillTimeForeLevel;
        private int _level;

        /// <summary>
        /// Last state passed to SetViewForState; UpdateView reads it to decide whether the buy
        /// button shows.
        /// </summary>
        private PlayerState _currentPlayerState;

        //Set related data
        private void Start()
        {
            _progressManager = Singleton<ProgressManager>.Instance;
            _currentAmount = _progressManager.GetAmountBooster(Type);
            _definition = Singleton<BoostersLibrary>.Instance.GetDefinitionByType(Type);
            _level = _progressManager.GetBoosterLevel(Type);
            // Zero when there is no definition; Update divides by it only while refilling, which
            // needs a definition.
            _refillTimeForeLevel = _definition != null ? _definition.GetRefillTimeForLevel(_level) : 0f;
            UpdateView();
            SelectButton.onClick.AddListener(OnSelect);
            AddButton.onClick.AddListener(OnAddBoosterClick);

            _progressManager.OnBoostersChanged += ProgressManagerOnOnBoostersChanged;
            // The Main type selects itself on start, firing OnClickAction if it is already
            // assigned.
            if (Type == WeaponType.Main)
            {
                OnSelect();
            }
        }

        // Change view callback
        private void ProgressManagerOnOnBoostersChanged(WeaponType type, int newAmount)
        {
            // The event fires for every booster type, so other types are ignored.
            if (type != Type)
            {
                return;
            }
            _currentAmount = newAmount;
            UpdateView();
        }

        // Update visual details of item
        private void UpdateView()
        {
            Amount.text = _currentAmount.ToString();
            // The buy button shows when the stock is empty, or while waiting to respawn whatever
            // the stock.
            AddButton.gameObject.SetActive(_currentAmount <= 0 || _currentPlayerState == PlayerState.WaitForRespawn);
            Amount.enabled = _currentAmount > 0;
            // Main stays selectable even with zero stock.
            SelectButton.interactable = _currentAmount > 0 || Type == WeaponType.Main;
        }

        public void SetViewForState(PlayerState state)
        {
            _currentPlayerState = state;
            switch (state)
            {
                case PlayerState.Play:
                    AddButton.gameObject.SetActive(_currentAmount <= 0);
                    break;
                case PlayerState.WaitForRespawn:
                    AddButton.gameObject.SetActive(true);
                    break;
                case PlayerState.GameOver:
                    // GameOver hides the whole item; a state missing from these cases changes
                    // nothing.
                    gameObject.SetActive(false);
                    break;
            }
        }

        // On buy booster callback
        private void OnAddBoosterClick()
        {
            if (OnBuyClickAction != null)
            {
                OnBuyClickAction(Type);
            }
        }

        // On select booster callback
        private void OnSelect()
        {
            if (Type == WeaponType.FirstAid)
            {
                // First aid is ignored while the local player's health is full or a refill is
                // still running.
                if (GameManager.GetInstance().localPlayer.HealthIsMax() || IsRefilling())
                {
                    return;
                }
            }

            if (OnClickAction != null)
            {
                OnClickAction(Type);
            }

            // Refill starts only for first aid with a positive refill time and an assigned refill
            // object.
            if (_definition != null && _definition.GetRefillTimeForLevel(_level) > 0f && RefillObject != null && Type == WeaponType.FirstAid)
            {
                StartRefillBooster();
            }
        }

        // Begin refilling booster
        public void StartRefillBooster()
        {
            // Other types with no stock do not start a refill.
            if (_currentAmount <= 0 && Type != WeaponType.FirstAid)
            {
                return;
            }
            RefillObject.SetActive(true);
            // The countdown starts from the full refill time for the current level.
            _currentRefill = _definition.GetRefillTimeForLevel(_level);
            _refilling = true;
        }

        // Mark item as selected/highlighted
        public void SetSelected(bool selected, bool makeAction = false)
        {
            SelectedImage.enabled = selected;
            if (makeAction && OnClickAction != null)
            {
                OnClickAction(Type);
            }
        }

        public bool IsSelected()
        {
            return SelectedImage.enabled;
        }

        // Is this booster refilling?
        public bool IsRefilling()
        {
            return _refilling && _definition != null;
        }

        // Count down the refill timer
        private void Update()
        {
            if (IsRefilling())
            {
                _currentRefill -= Time.deltaTime;
                // Example: with a 10 second refill, after 2.5 seconds 7.5 remain, giving 0.75. The
                // text truncates, so 7.5 shows as 7 and the last second shows 0.
                FillAmount = _currentRefill / _refillTimeForeLevel;
                RefillImage.fillAmount = FillAmount;
                if (RefillText != null) RefillText.text = ((int)_currentRefill).ToString();
                if (_currentRefill <= 0f)
                {
                    StopRefill();
                    // The ready sound plays only if this item is currently highlighted.
                    if (ReadyAudio != null && IsSelected())
                    {
                        AudioManager.Play2D(ReadyAudio, 0.8f);
                    }
                }
            }
        }

        // Stop any refilling
        public void StopRefill()
        {
            if (IsRefilling())
            {
                RefillObject.SetActive(false);
                _refilling = false;
                SelectButton.interactable = true;

                // The refill animation plays only when the selection image is active and enabled.
                if (SelectedImage.isActiveAndEnabled)
                {
                    Animation.Play("BoosterRefill");
                }
            }
        }

        // Clean up events handler
        private void OnDestroy()
        {
            // Unsubscribes so the manager no longer calls into a destroyed item.
            _progressManager.OnBoostersChanged -= ProgressManagerOnOnBoostersChanged;
            _progressManager = null;
        }
    }
}
