/*
 * On a left-click, casts a ray up to 1000 units from the main camera through the mouse position.
 * If the first collider hit belongs to this object, the game returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Headliner;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2ReturnToMainMenuTest : MonoBehaviour
    {
        public CMHeadlinerEp2ReturnToMainMenuTest()
        {

        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 1000.0f))
                {
                    // Only a collider on this same GameObject counts, not one on a child object.
                    if (hit.collider.gameObject == this.gameObject)
                    {
                        CMHeadlinerEp2ScenarioInfo.Get().ReturnToMainMenu();
                    }
                }
            }
        }
    }
}
