/*
 * Episode-specific end screen that adds nothing to the shared end-screen logic.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HeadlinerEp2 {
	public class CMHeadlinerEp2EndScreenSceneLogic : Headliner.CMEndScreenSceneLogic {
	}
}
