/*
 * Shows the current turn's moves as a row of dots. Moves already used are coloured in the active
 * team's UI colour, and moves still left use an inactive colour. A new game and every new turn
 * both redraw from ClientGameState.currentTurnData.
 */
using System.Collections.Generic;
using PitchInvaders.Game.Data;
using PitchInvaders.ScriptableObjects.Client;
using UnityEngine;
using UnityEngine.UI;

namespace PitchInvaders.UI.HUD
{
	public class MovesDisplayer : MonoBehaviour
	{
        [SerializeField]
        private List<Image> _dots;
        [SerializeField]
        private Color _inactiveDotColour;
        [SerializeField]
        private TeamSettings _teamSettings;

        private bool _hasInitialised;

        private void Awake()
        {
            Initialise();
        }

        public void Initialise()
        {
            if (_hasInitialised)
            {
                return;
            }

            // Set before SetActive(true) so the Awake that activation may trigger returns early
            // instead of adding listeners twice.
            _hasInitialised = true;

            gameObject.SetActive(true);

            HideAllDots();

            SollaVik.Messenger.AddPersistentListener<NNewGameReady>(OnNewGameReady);

            SollaVik.Messenger.AddPersistentListener<NNewTurnTriggered>(OnNewTurnTriggered);
        }

        private void UpdateGraphics()
        {
            // Just to be safe
            if (ClientGameState.currentTurnData == null)
            {
                return;
            }

            // Hiding everything first means dots beyond movesTotal stay hidden when a turn has
            // fewer moves than the last one.
            HideAllDots();

            // Only the moves done are coloured. With 3 total and 1 remaining, dots 0 and 1 are
            // coloured.
            int movesDone = ClientGameState.currentTurnData.movesTotal - ClientGameState.currentTurnData.movesRemaining;

            // _dots must hold at least movesTotal images, since every index up to movesTotal - 1
            // is read.
            for (int i = 0; i < ClientGameState.currentTurnData.movesTotal; i++)
            {
                var dot = _dots[i];
                // A fresh turn with no moves done shows every dot in the inactive colour.
                dot.color = i < movesDone ? _teamSettings.GetColourUI(ClientGameState.currentTurnActiveTeam) : _inactiveDotColour;


                dot.gameObject.SetActive(true);
            }
        }

        private void HideAllDots()
        {
            for (int i = 0; i < _dots.Count; i++)
            {
                _dots[i].gameObject.SetActive(false);
            }
        }

        #region Messages

        private void OnNewGameReady(NNewGameReady msg)
        {
            UpdateGraphics();
        }

        private void OnNewTurnTriggered(NNewTurnTriggered msg)
        {
            UpdateGraphics();
        }

        #endregion
    }
}
