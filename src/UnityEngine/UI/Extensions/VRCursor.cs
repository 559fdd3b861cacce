/*
 * Moves this object to follow the mouse, scaled by xSens and ySens, and reports its position to
 * VRInputModule. Trigger enter and exit, and left-clicks on the collider it is touching, are
 * forwarded as pointer events.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions {
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour {
		public float xSens;
		public float ySens;
		private Collider currentCollider;

		// Update is called once per frame
		void Update () {			
			//move the mouse cursor
			Vector3 cursorPosition = new Vector3 (Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1f, transform.position.z);
			// With mouse x of 400 and xSens of 0.01, the cursor goes to x 4. The z value keeps the
			// object's current depth.
			transform.position = cursorPosition;

			//set the cursor position
			VRInputModule.cursorPosition = transform.position;

			if (Input.GetMouseButtonDown(0) && currentCollider){
				VRInputModule.PointerSubmit(currentCollider.gameObject);	
			}

		}


		void OnTriggerEnter(Collider other){
			VRInputModule.PointerEnter (other.gameObject);
			currentCollider = other;
		}

		void OnTriggerExit(Collider other){
			VRInputModule.PointerExit (other.gameObject);
			currentCollider = null;
		}


	}
}
