/*
 * Card information panel that shows one page per ability upgrade, with a row of page buttons
 * centred beneath them, and keeps that row in step with a scroll view. Initialisation waits when
 * an enabled SuperPrefabLoader on the same object has not finished. While waiting, stored element
 * and button references are patched as prefab instances replace scene objects, and
 * InternalInitialise runs on completion. SetData then fills the pages and buttons, lays out the
 * buttons and gives the scroll view the page count. Messenger messages move the highlight
 * (NPageIndexUpdate) or make the scroll view jump (CSetPageIndex). Page button 0 belongs to the
 * overview page and is never hidden.
 */
using DG.Tweening;
using SollaVik;
using PitchInvaders.UI.Panels.Shared;
using UnityEngine;
using System.Collections.Generic;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using Sirenix.OdinInspector;


namespace PitchInvaders.UI.Panels.Card
{
    public class InformationSubPanel : MonoBehaviour
    {
        /// <summary>
        /// Shown on the first page and given the full upgrade list, including entries that get no
        /// details page.
        /// </summary>
        [SerializeField]
        AbilityOverview _abilityOverview;
        /// <summary>
        /// Pool of detail pages; its size caps how many abilities SetData can show.
        /// </summary>
        [SerializeField]
        List<AbilityDetails> _abilityDetailsElements;

        /// <summary>
        /// Pool of page buttons with index 0 reserved for the overview; SetData reads index n + 1,
        /// so it needs at least one more button than detail elements.
        /// </summary>
        [SerializeField]
        List<InformationSubPanelPageButton> _pageButtons;
        /// <summary>
        /// Horizontal distance between neighbouring button centres.
        /// </summary>
        [SerializeField]
        float _pageButtonBufferX = 50;

        [BoxGroup("Scroll Panel"), SerializeField, OnValueChanged("OnScrollStepSensitivityChanged")]
        float _scrollPageSize = 1114;  // The size of the each page        
        [SerializeField, OnValueChanged("OnScrollStepSensitivityChanged")]
        float _scrollStepSensitivity = 5000; // The sensitivity of the mouse wheel or drag distance, on compy the scroll button is in liew of the physical interaction
        [BoxGroup("Scroll Panel"), SerializeField, OnValueChanged("OnScrollMinTweenChanged")]
        float _scrollMinTweenToPageDuration = 0.3f;
        [BoxGroup("Scroll Panel"), SerializeField, OnValueChanged("OnScrollMaxTweenChanged")]
        float _scrollMaxTweenToPageDurationPerPage = 1.0f;

        [BoxGroup("Scroll Panel"), SerializeField]
        InformationScrollRect _scrollView = null;

        /// <summary>
        /// Detail pages shown by the last SetData, kept so the next call can hide them.
        /// </summary>
        List<AbilityDetails> _activeAbilityElements = new List<AbilityDetails>();
        /// <summary>
        /// Visible buttons in display order; element 0 is always _pageButtons[0], added once by
        /// InternalInitialise.
        /// </summary>
        List<InformationSubPanelPageButton> _activePageBtns = new List<InformationSubPanelPageButton>();
        /// <summary>
        /// Set before initialisation finishes, so a repeat call made while waiting on the prefab
        /// loader adds no second set of listeners.
        /// </summary>
        bool _isInitialised;
        float _maskSizeX;
        /// <summary>
        /// Y position taken from the first button and given to every active button in SetData.
        /// </summary>
        float _btnY;

        RectTransform _rt;
        public RectTransform rectTransform
        {
            get
            {
                if (_rt == null) _rt = GetComponent<RectTransform>();
                return _rt;
            }
        }

        void Awake()
        {
            Initialise();
        }

        /// <summary>
        /// Initialise this script and all its lovely widgets. The initialisation will fail if the SuperPrefab is not loaded, 
        /// so it will need to wait. Note: this can also be called externally.
        /// </summary>
        public void Initialise()
        {
            // Initialise can be called both from Awake and from outside; only the first call does
            // anything.
            if (_isInitialised == true) return;
            {
                _isInitialised = true;

                // Attempt to initialise this now
                SuperPrefabLoader superPrefabLoader = GetComponent<SuperPrefabLoader>();

                // Only wait if there's a super prefab load that hasn't yet been resolved
                if (superPrefabLoader != null && superPrefabLoader.enabled == true)
                {
                    // A loader that is already complete will send no further messages, so
                    // initialisation cannot wait for one.
                    if (superPrefabLoader.isComplete == true)
                    {
                        // The super prefab has already loaded so I can go ahead and initialise
                        InternalInitialise();
                    }
                    else
                    {
                        // Wait for the prefab loader to replace its items so we can update any references we have
                        Messenger.AddListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced, this.transform);
                        // Both listeners are registered against this transform.
                        Messenger.AddListener<NSuperPrefabComplete>(OnPrefabLoaderComplete, this.transform);
                    }
                }
                else
                {
                    InternalInitialise();
                }
            }
        }

        private void OnPrefabItemReplaced(NSuperPrefabItemReplaced msg)
        {
            SuperPrefabManualReferenceUpdate(msg.sceneInstance, msg.prefabInstance);
        }

        private void SuperPrefabManualReferenceUpdate(GameObject sceneInstance, GameObject prefabInstance)
        {
            // Only the first matching reference in each list is replaced, so a scene object is
            // expected to appear at most once per list.
            int len = _abilityDetailsElements.Count;

            for (int i = 0; i < len; ++i)
            {
                // replace detail element reference
                if (sceneInstance == _abilityDetailsElements[i].gameObject)
                {
                    _abilityDetailsElements[i] = prefabInstance.GetComponent <AbilityDetails>();
                    break;
                }
            }

            len = _pageButtons.Count;

            for (int i = 0; i < len; ++i)
            {
                // replace page button reference
                if (sceneInstance == _pageButtons[i].gameObject)
                {
                    _pageButtons[i] = prefabInstance.GetComponent<InformationSubPanelPageButton>();
                    break;
                }
            }
        }

        /// <summary>
        /// This is called from the SuperPrefabLoader by event once all items are replaced. We no longer
        /// require the item replaced events, so we'll remove that listener.
        /// </summary>
        private void OnPrefabLoaderComplete(NSuperPrefabComplete msg)
        {
            // The replacement messages are no longer needed; InternalInitialise then runs against
            // the patched references.
            Messenger.RemoveListener<NSuperPrefabItemReplaced>(OnPrefabItemReplaced);
            Messenger.RemoveListener<NSuperPrefabComplete>(OnPrefabLoaderComplete);
            InternalInitialise();
        }

        void InternalInitialise()
        {
            // Hide all ability detail elements
            int len = _abilityDetailsElements.Count;
            for (int i = 0; i < len; ++i)
            {
                _abilityDetailsElements[i].gameObject.SetActive(false);
            }

            len = _pageButtons.Count;
            // Button 0 stays active as the overview button; detail pages and the other buttons
            // become visible only through SetData.
            for (int i = 1; i < len; ++i) // start at 1, so as not to disable the first page button
            {
                _pageButtons[i].gameObject.SetActive(false);
            }

            // Throws if _pageButtons is empty.
            _activePageBtns.Add(_pageButtons[0]);

            // With one button or fewer, _btnY stays at 0 and only an error is logged.
            if(len > 1)
            {
                _btnY = _pageButtons[0].rectTransform.anchoredPosition.y;
            } else
            {
                Debug.LogError("Can't calculate correct paging buffer because there less than two buttons.");
            }
            // Persistent listeners that live until OnDestroy removes them.
            Messenger.AddPersistentListener<NPageIndexUpdate>(OnPageIndexUpdateHandler);
            Messenger.AddPersistentListener<CSetPageIndex>(OnSetPageIndexHandler);
        }

        public void SetData(Color teamColour, List<TeamPlayerLevelUpgradeAbilityData> levelUpgrades)
        {
            // Hides the previous pages and buttons, leaving only the overview button active.
            DisableActiveElements();

            int len = _abilityDetailsElements.Count;
            int n = 0;

            _abilityOverview.SetData( teamColour, levelUpgrades );

            int len1 = levelUpgrades.Count;
            // Upgrades that are not abilities, and the Mercy ability, get no detail page; n counts
            // only the pages actually filled.
            for (int i = 0; i < len1; ++i)
            {
                 TeamPlayerLevelUpgradeAbilityData element = levelUpgrades[i];
                if (element.upgradeType != TeamPlayerLevelUpgradeEnum.Ability)
                {
                    continue;
                }
                if (element.abilityID == TeamPlayerAbilitiesEnum.Mercy)
                {
                    continue;
                }
                // Extra abilities beyond the pool are dropped after an error is logged.
                if (n >= len)
                {
                    Debug.LogError("Trying to add too many elements to the ability overview! There's no more room in the UI.");
                    break;
                }


                AbilityDetails ttl = _abilityDetailsElements[n];
                ttl.SetData(teamColour, element.abilityID);
                ttl.gameObject.SetActive(true);

                _activeAbilityElements.Add(ttl);

                // Detail page n pairs with page button n + 1, because button 0 belongs to the
                // overview.
                var pageButton = _pageButtons[n + 1] ; // Add one so as not to overwite the first page button

                pageButton.SetHighlightColour(teamColour);
                pageButton.gameObject.SetActive(true);

                _activePageBtns.Add(pageButton);

                n++;

            }
            len = _activePageBtns.Count;

            // Centres the row on x = 0: with 3 buttons and a spacing of 50, l starts at -50,
            // giving -50, 0 and 50; with 4 buttons it gives -75, -25, 25 and 75.
            float l = -(((float)len-1.0f) / 2) * _pageButtonBufferX;
            for (int i = 0; i < len; ++i)
            {
                var pageButton = _activePageBtns[i];


                pageButton.SetHighlightColour(teamColour);
                pageButton.rectTransform.anchoredPosition = new Vector2(l, _btnY);
                // Resets the highlight to the overview page; the second argument asks the button
                // to animate the change.
                pageButton.ToggleHighlight(i == 0, true);
                l += _pageButtonBufferX;
            }

            // The page count includes the overview page, so it is one more than the number of
            // abilities shown.
            _scrollView.SetNumberOfPages(len);
        }

        void DisableActiveElements()
        {
            int len = _activeAbilityElements.Count;
            for (int i = 0; i < len; ++i)
            {
                _activeAbilityElements[i].gameObject.SetActive(false);
            }
            _activeAbilityElements.Clear();

            len = _activePageBtns.Count;
            // Walks backwards so RemoveAt does not shift entries still to be visited, and stops at
            // 1 to keep the overview button.
            for (int i = len-1; i >= 1; --i)
            {
                _activePageBtns[i].gameObject.SetActive(false);
                _activePageBtns.RemoveAt(i);
            }
        }

        void UpdatePageNumberButtons(int pageIndex)
        {
            int len = _activePageBtns.Count;
            for (int i = 0; i < len; ++i)
            {
                // An index outside the active range leaves every button unhighlighted.
                _activePageBtns[i].ToggleHighlight(i == pageIndex, true);
            }            
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener<NPageIndexUpdate>(OnPageIndexUpdateHandler);
            Messenger.RemoveListener<CSetPageIndex>(OnSetPageIndexHandler);

        }
        #region --------------------------------EVENT HANDLERS-------------------------

        private void OnPageIndexUpdateHandler(NPageIndexUpdate msg)
        {
            UpdatePageNumberButtons(msg.pageIndex);
        }

        private void OnSetPageIndexHandler(CSetPageIndex msg)
        {
            // Scrolling sends a page-index update back to this panel, which is how the buttons
            // then follow it.
            _scrollView.GotoPageIndex(msg.pageIndex);
        }

        #endregion-----------------------------------------------
    }
}
