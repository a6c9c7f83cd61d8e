/*
 * Singleton that indexes its serialized abilities by type, starts them from mapped input events,
 * and each frame ticks running abilities and pushes cooldown progress to the game UI. PostResolved
 * has to run before input arrives, since it fills abilitiesByType and makes the subscriptions. A
 * started ability joins two lists: proceedAbilities until it reports its end through OnEndAbility,
 * and abilitiesInCooldown until its elapsed time reaches its cooldown length. Shooting is denied
 * while any running ability refuses it.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Input;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.Assertions;

namespace Brarorix.Concept.Round.SuperAbilities
{
    [Singleton]
    [PostResolveDependency]
    public class AbilityManager : MonoBehaviour, IAbilityManager, IAbilityController
    {
        [Inject] private IInputManager inputManager;
        [Inject] private IAnalyticsManager analyticsManager;
        [Inject] private InjectroContext context;
        [Inject] private IGameUIController gameUiController;

        [SerializeField] private BaseAbility[] abilities;
        private readonly Dictionary<AbilityType, BaseAbility> abilitiesByType = new Dictionary<AbilityType, BaseAbility>();

        /// <summary>
        /// Only UseAblity1 is mapped, so only that input type is subscribed.
        /// </summary>
        private readonly Dictionary<InputType, AbilityType> abilityTypeByInputType = new Dictionary<InputType, AbilityType>
        {
            {InputType.UseAblity1, AbilityType.ShootArea}
        };

        private readonly List<BaseAbility> proceedAbilities = new List<BaseAbility>();
        private readonly List<BaseAbility> abilitiesInCooldown = new List<BaseAbility>();

        public void PostResolved()
        {
            InitAbilitiesByType();
            SubscribeToInputEvents();
        }

        private void Update()
        {
            ProceedUpdate();

            CooldownUpdate();
        }

        private void ProceedUpdate()
        {
            if (proceedAbilities.Count <= 0) return;

            for (int i = 0; i < proceedAbilities.Count; i++)
            {
                proceedAbilities[i].ProceedUpdate();
            }
        }

        private void CooldownUpdate()
        {
            if (abilitiesInCooldown.Count <= 0) return;

            // After RemoveAt, the next entry shifts into index i and is not visited until the
            // following frame.
            for (int i = 0; i < abilitiesInCooldown.Count; i++)
            {
                Vector2 cooldown = abilitiesInCooldown[i].GetCooldown();

                // Each listed ability sends its cooldown in turn as x elapsed over y length.
                gameUiController.SetAbilityCoolDown(cooldown);
                
                // Example: with cooldown 20 and 25 s since start, x clamps to 20, so 20 >= 20
                // removes it and the UI is switched with true.
                if (cooldown.x >= cooldown.y)
                {
                    abilitiesInCooldown.RemoveAt(i);
                    gameUiController.SwithAblityButtonToCooldownSlider(true);
                }
            }
        }

        /// <summary>
        /// The ability is added to both lists before StartAbility resets its start time, so its
        /// cooldown counts from this moment.
        /// </summary>
        public void StartAbility(AbilityType abilityType)
        {
            BaseAbility ability = GetAbilityByType(abilityType);
            if (!ability.IsAvailableToUse()) return;

            proceedAbilities.Add(ability);

            abilitiesInCooldown.Add(ability);

            ability.StartAbility();

            analyticsManager.SendEvent(AnalyticsEventType.AbilityUse);

            gameUiController.SwithAblityButtonToCooldownSlider(false);
        }

        /// <summary>
        /// Called from BaseAbility.EndAbility; the ability stays in the cooldown list until its
        /// cooldown elapses.
        /// </summary>
        public void OnEndAbility(BaseAbility ability)
        {
            proceedAbilities.Remove(ability);
        }

        public Vector2 GetAblityCooldown(AbilityType abilityType)
        {
            return GetAbilityByType(abilityType).GetCooldown();
        }

        public bool AbilityIsAvailable(AbilityType abilityType)
        {
            return GetAbilityByType(abilityType).IsAvailableToUse();
        }

        /// <summary>
        /// With nothing running, shooting is allowed.
        /// </summary>
        public bool AvailableToShoot()
        {
            if (proceedAbilities.Count > 0)
                foreach (BaseAbility ability in proceedAbilities)
                {
                    if(!ability.AvailableToShoot())return false;
                }
            
            return true;
        }

        /// <summary>
        /// Logs and returns null for a type that was never registered.
        /// </summary>
        private BaseAbility GetAbilityByType( AbilityType abilityType)
        {
            BaseAbility ability;
            if (abilitiesByType.TryGetValue(abilityType, out ability))
            {
                return ability;
            }
              
            Debug.LogError("Type: " + abilityType  + "not exist in abilitiesByType");
            return null;
        }

        /// <summary>
        /// Every registered ability also enters the cooldown list, because InitAbility sets its
        /// start time to now, which makes it wait a full cooldown after setup.
        /// </summary>
        private void InitAbilitiesByType()
        {
            gameUiController.SwithAblityButtonToCooldownSlider(false);
            
            abilitiesByType.Clear();

            foreach (BaseAbility ability in abilities)
            {
                var type = ability.GetAbilityType();
                if ( abilitiesByType.ContainsKey(type))
                {
                    Debug.LogError("Type: " + type +  "exist in abilitiesByType");
                    // A duplicate type stops registration, so the abilities after it are never
                    // initialized.
                    return;
                }
                
                abilitiesByType.Add(type, ability);

                ability.InitAbility(this, context);
                
                abilitiesInCooldown.Add(ability);
            }
            
        }

        private void SubscribeToInputEvents()
        {
            foreach (InputType inputType in abilityTypeByInputType.Keys)
            {
                // The lambda keeps its own input type to look up the mapped ability when it fires.
                InputType tempInputType = inputType;
                inputManager.SubscribeToInputEvent(inputType, (float f) =>
                {
                    // Negative input values are ignored; zero and positive values start the
                    // ability.
                    if (f < 0) return;

                    StartAbility(abilityTypeByInputType[tempInputType]);
                });
            }
        }
    }
}
