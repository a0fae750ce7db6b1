/*
 * Shows a brief goal banner. On each NGoal message, OnGoal picks the background colour and the
 * localised title by the scoring side, then shows the panel. ShowStart starts a coroutine that
 * hides the panel again one second later. Initialise registers the listener only once, guarded by
 * _hasInitialised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SollaVik;
using SollaVik.Localisation;
using PitchInvaders.Game.FrameEvents;
using TMPro;

namespace PitchInvaders.UI.Panels
{
	public class GoalPanel : BasePanel 
	{
		[SerializeField] Image _background;
		[SerializeField] TextMeshProUGUI _lblTitle;

		public List<string> homeTitlejsonNodeIds;
		public List<string> awayTitlejsonNodeIds;
		public Color homeColour;
		public Color awayColour;


		#region Initialisation

		public override void Initialise()
		{
			if (_hasInitialised) {
				return;
			}			

			base.Initialise();

			Messenger.AddPersistentListener<NGoal>(OnGoal);
		}

		#endregion

		protected override void ShowStart()
		{
			base.ShowStart();
			StartCoroutine(WaitToHide());
		}

		IEnumerator WaitToHide()
		{
			// Fixed display time; it is counted from the start of the show, not from its end.
			yield return new WaitForSeconds(1f);
			Hide();
		}		


		#region Event Handlers

		void OnGoal(NGoal msg)
		{
			_background.color = (msg.isGoalForHomeTeam)? homeColour : awayColour;
			_lblTitle.text = LocalisationManager.GetTextDataFromUI((msg.isGoalForHomeTeam)? homeTitlejsonNodeIds : awayTitlejsonNodeIds, false);

			Show();
		}

		#endregion
	}
}
