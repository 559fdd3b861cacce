/*
 * Pause menu for this episode; it adds nothing to CMPauseMenu.
 */
using UnityEngine;

using Headliner;
using Headliner.Audio;

namespace HeadlinerEp2
{
public class CMHeadlinerEp2PauseMenuLogic : CMPauseMenu
{
}
}
