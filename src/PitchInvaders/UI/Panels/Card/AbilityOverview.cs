/*
 * Shows the new abilities that a player gains through level upgrades as a row of serialised
 * elements, one per ability. Setup hides every element and gives each a page index one above its
 * list position. If a SuperPrefabLoader is enabled and incomplete, setup first waits for it to
 * replace elements. SetData then hides all elements again and fills them in order with the
 * qualifying abilities.
 */
using SollaVik;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.UI.Panels.Card
{
	public class AbilityOverview : MonoBehaviour
	{
        #region Variables

        [SerializeField]
        private List<AbilityOverviewElement> _overviewElements;
        private List<AbilityOverviewElement> _activeElements = new List<AbilityOverviewElement>();

        private bool _isInitialised;

        #endregion

        #region MonoBehaviour Calls

        private void Awake()
        {
            Initialise();
        }

        #endregion

        #region Initialise

        public void Initialise()
        {
            // The flag is set before the loader check, so a second call made while a load is
            // pending does nothing.
            if (_isInitialised) return;
            _isInitialised = true;
            
            SuperPrefabLoader prefabLoader = GetComponent<SuperPrefabLoader>();
            if ((prefabLoader != null) && (prefabLoader.enabled))
            {
                if (prefabLoader.isComplete)
                {
                    InternalInitialise();
                }
                else
                {
                    // This only listens for the loader's messages; it does not start the loader.
                    Messenger.AddListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced, gameObject.transform);
                    Messenger.AddListener<NSuperPrefabComplete>(OnPrefabLoaderComplete, gameObject.transform);
                }
            }
            else
            {
                InternalInitialise();
            }
        }

        private void OnPrefabItemReplaced(NSuperPrefabItemReplaced msg)
        {
            SuperPrefabManualReferenceUpdate(msg.sceneInstance, msg.prefabInstance);
        }

        /// <summary>
        /// Puts the prefab instance into the same slot as the scene element it replaced, keeping
        /// list order and so the page indices set later.
        /// </summary>
        private void SuperPrefabManualReferenceUpdate(GameObject sceneInstance, GameObject prefabInstance)
        {
            int numOverviewElements = _overviewElements.Count;

            for (int i = 0; i < numOverviewElements; ++i)
            {
                if (sceneInstance == _overviewElements[i].gameObject)
                {
                    _overviewElements[i] = prefabInstance.GetComponent<AbilityOverviewElement>();
                    return;
                }
            }
        }

        private void OnPrefabLoaderComplete(NSuperPrefabComplete msg)
        {
            Messenger.RemoveListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced);
            Messenger.RemoveListener<NSuperPrefabComplete>(OnPrefabLoaderComplete);

            InternalInitialise();
        }

        private void InternalInitialise()
        {
            int numOverviewElements = _overviewElements.Count;
            for (int i = 0; i < numOverviewElements; ++i)
            {
                AbilityOverviewElement oe = _overviewElements[i];
                oe.gameObject.SetActive(false);
                // Pages are numbered from 1 here, so element 0 points to page 1 and element 2
                // points to page 3.
                oe.pageIndex = (i + 1);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Keeps only NEW_ABILITY entries, skips CACHE_OF_ELERIUM, and fills elements in order. For
        /// upgrades [new ability A, any other upgrade type, new CACHE_OF_ELERIUM, new ability B], A
        /// fills element 0, B fills element 1 and the rest stay hidden.
        /// </summary>
        public void SetData(Color teamColour, List<TeamPlayerLevelUpgradeAbilityData> levelUpgrades)
        {
            //First disable all overview elements. The rest will be enabled later on.
            DisableAllElements();

            int overviewElementLength = _overviewElements.Count;
            int index = 0;

            int numLevelUpgrades = levelUpgrades.Count;
            for (int i = 0; i < numLevelUpgrades; i++)
            {
                TeamPlayerLevelUpgradeAbilityData data = levelUpgrades[i];

                if (data.upgradeType != TeamPlayerLevelUpgradeEnum.NEW_ABILITY) continue;
                if (data.abilityID == TeamPlayerAbilitiesEnum.CACHE_OF_ELERIUM) continue;

                // Abilities beyond the element count are dropped after an error is logged; those
                // already placed stay shown.
                if (index >= overviewElementLength)
                {
                    Debug.LogError("Trying to add too many elements to the ability overview! There's no more room in the UI.");
                    break;
                }

                AbilityOverviewElement oe = _overviewElements[index];
                oe.SetData(teamColour, data.abilityID);
                oe.gameObject.SetActive(true);

                index++;
            }
        }

        #endregion

        #region Private Methods

        private void DisableAllElements()
        {
            int numOverviewElements = _overviewElements.Count;
            for (int i = 0; i < numOverviewElements; i++)
            {
                _overviewElements[i].gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
