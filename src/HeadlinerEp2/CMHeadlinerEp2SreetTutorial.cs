/*
 * Steps through a timed street tutorial: after the start delay it shows the movement hint, clears
 * it, collects the scene's interact zones, then waits for the player to stand in one and labels
 * that zone's icon. Once the player leaves, it clears the text, waits out the fade and destroys
 * itself. Steps are numbered by incrementing id, so inserting a step shifts every later number.
 */
using Headliner;
using K;
using UnityEngine;
namespace HeadlinerEp2 {
	public class CMHeadlinerEp2SreetTutorial : CMTutorialBase {
		protected CMStreetInteractZone[] _InteractZones;
		protected CMStreetInteractZone _ActiveInteractZone;
		[Header("Texts")]
		public string _txtMove = "Click anywehre or press [LEFT] [RIGHT] arrows to move.";
		public string _txtInteractIcons = "Click on the pop-up Icons to interact.";
		public override void OnGameStart() { base.OnGameStart(); }
		protected override void OnTutorialUpdate() {
			int id = 0;
			// 0
			if (_Step == id++) { AdvanceStep(_StartDelay); }
			// 1
			else if (_Step == id++) {
				SpawnTemplate(_TemplateText, null, _txtMove);
				AdvanceStep(_TextShowDuration);
			}
			// 2
			else if (_Step == id++) {
				Clear();
				AdvanceStep(0.5f);
			}
			// 3
			else if (_Step == id++) {
				// Zones are captured only here, so zones created later are not watched.
				_InteractZones = FindObjectsOfType<CMStreetInteractZone>();
				AdvanceStep(0.5f);
			}
			// 4
			else if (_Step == id++) {
				foreach(CMStreetInteractZone zone in _InteractZones) {
					if (zone == null) { continue; }
					if (zone.IsPlayerInside) {
						_ActiveInteractZone = zone;
						SpawnTemplate(_TemplateTextOnObject, zone.GetInterIconOuterGO(), _txtInteractIcons);
						AdvanceStep(0.5f);
					}
				}
			}
			// 5
			else if (_Step == id++) {
				if (_ActiveInteractZone == null || !_ActiveInteractZone.IsPlayerInside) {
					Clear();
					AdvanceStep(0.5f);
				}
			}
			// 6
			else if (_Step == id++) {
				Clear();
				AdvanceStep(_FadeTime);
			}
			// 7 - Destroy
			else { Destroy(gameObject); }
		}
	}
}
