/*
 * A draggable Ok or Bad stamp. While it is dragged, each frame picks the paper under its trigger
 * and tells papers when it enters or leaves them. When the drag ends over an unstamped paper that
 * passes `QuotasStampCheck`, it stamps that paper, triggers vibration, plays a short press
 * animation and returns to its pre-drag position once the animation ends. Otherwise it bounces
 * back if it was over a stamped or rejected paper or was dropped off the table. It also handles
 * the same hover tint and pulse as the papers.
 */
using K;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Headliner.Newspapers;

namespace Headliner
{
    public class CMOfficeStamp : CMBaseBehaviour
    {

        /// <summary>
        /// `Ok` approves the stamped paper, and `Bad` bans it. A linked partner paper receives the
        /// other value.
        /// </summary>
        public enum EType
        {
            Ok,
            Bad
        };
        public EType _StamperType;

        protected SpriteRenderer[] _mySpriteRenderes;
        private CMOfficeDragable _myDraggable;
        private CMOfficeColliderTracker _myColliderTracker ;
        private GameObject _myTopGO;
        private GameObject _myBottomGO;
        private Vector3 _SpawnScale;
        /// <summary>
        /// Delays the bounce-back until the press animation has finished. `PlayStampAnimation`
        /// clears it, so `OnDragEnd` sets it only after that call.
        /// </summary>
        private bool _BounceToPreDragPositonAfterStamp = false;

        /// <summary>
        /// `Paper` is an unstamped paper that can be stamped. `InvalidPaper` is a paper that has
        /// already been stamped.
        /// </summary>
        protected enum EOverlapType
        {
            None,
            Paper,
            InvalidPaper 
        };

        protected EOverlapType _OverlapType = EOverlapType.None;
        protected CMOfficeNewspaper _OverlapPaper;
        protected float _OverlapPaperTime = 0f;

        [Header("Mouse Hilight")]
        public Color _DefaultColor = new Color(0.8f, 0.8f, 0.8f, 1);
        public Color _HilighColor = new Color(1, 1, 1, 1);
        public Color _CantDropColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public float _HilightScaleMul = 0.03f;
        public float _HilightScaleSpeed = 20f; // hz
        protected float _MouseOverTime = 0f;

        /// <summary>
        /// Returns the press animation length in seconds from the configuration, defaulting to 0.3.
        /// </summary>
        public float GetStampDuratio()
        {
            return Globals.sCfg.GetFloat("OFFICE.StampingDuration", 0.3f);
        }

        public override void OnGameStart()
        {
            _myDraggable = GetComponent<CMOfficeDragable>();
            _myColliderTracker = gameObject.GetChildComponentRecursive<CMOfficeColliderTracker>("StampingTrigger");
            _myTopGO = gameObject.GetGameObjectChildRecursive("Top");
            _myBottomGO = gameObject.GetGameObjectChildRecursive("Bottom");
            _SpawnScale = transform.localScale;

            _mySpriteRenderes = new SpriteRenderer[2];
            _mySpriteRenderes[0] = _myTopGO.GetComponent<SpriteRenderer>();
            _mySpriteRenderes[1] = _myBottomGO.GetComponent<SpriteRenderer>();
            // The draggable's own table rule is switched off because `OnDragEnd` performs its own
            // off-table check.
            _myDraggable._MustBePlacedOnTable = false;
        }

        /// <summary>
        /// A value of -1 means no animation is playing. A positive value is the scene time at which
        /// the press began.
        /// </summary>
        private float _StampingStartTime = -1f;

        public override void OnGameUpdate()
        {
            if (_StampingStartTime > 0f)
            {
                float duration = GetStampDuratio();
                float t = (CMOfficeLogic.Get().SceneTime - _StampingStartTime) / duration;
                if (t > 1f)
                {
                    // When the animation ends the top part is reset to its rest position, and the
                    // stamp bounces back only if a stamp was actually applied.
                    _StampingStartTime = -1f;
                    _myTopGO.transform.localPosition = new Vector3(0, 0, 0);
                    if(_BounceToPreDragPositonAfterStamp)
                    {
                        _myDraggable.BounceToPreDragPosition();
                    }
                }
                else
                {
                    // A triangle wave: the first half maps 0 to 1 and the second half maps 1 back
                    // to 0. With a 0.3 s duration, 0.075 s in gives t = 0.25, which maps to 0.5,
                    // so the top sits 0.2 units down at the deepest point of that curve.
                    if (t > 0.5f)
                    {
                        t = (1f - t) / (0.5f);
                    }
                    else
                    {
                        t = (t) / (0.5f);
                    }

                    Vector3 topLocalPos = _myTopGO.transform.localPosition;
                    _myTopGO.transform.localPosition = new Vector3(topLocalPos.x, -t * 0.4f, topLocalPos.z);
                }
            }

            // Overlap is recomputed only while dragging. The last `_OverlapPaper` and
            // `_OverlapType` therefore survive into `OnDragEnd`.
            if (_myDraggable.IsBeingDragged == true)
            {
                {
                    // overlap stuff
                    _OverlapType = EOverlapType.None;
                    CMOfficeNewspaper newOverlapPaper = null;
                    // While snapping back, no paper is detected, so the current paper is left
                    // through the change check below.
                    if (_myColliderTracker._Colliders.Count > 0 && _myDraggable.IsSnappingBackToStart == false)
                    {
                        for (int i = 0; i < _myColliderTracker._Colliders.Count; i++)
                        {
                            CMOfficeNewspaper paper = _myColliderTracker._Colliders[i].gameObject.GetComponent<CMOfficeNewspaper>();
                            if (paper)
                            {
                                // Among overlapping papers the one nearest the camera (smallest z)
                                // wins. Equal z lets the later collider replace the earlier one.
                                if (newOverlapPaper == null || paper.transform.position.z <= newOverlapPaper.transform.position.z )
                                {
                                    // A paper counts only if its own stamping area also registers
                                    // this stamp's trigger, so both trackers must agree.
                                    if (paper._StampingArea._Colliders.Contains(_myColliderTracker.gameObject))
                                    {
                                        newOverlapPaper = paper;
                                        // The type follows the paper chosen last, so a stamped
                                        // paper nearer the camera overrides an unstamped one
                                        // behind it.
                                        if (paper._WasStamped == false)
                                        {
                                            _OverlapType = EOverlapType.Paper;
                                        }
                                        else
                                        {
                                            _OverlapType = EOverlapType.InvalidPaper;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Exit and enter are sent only on a change of paper. They set and clear the
                    // paper's `_StampEnterTime`, which drives its pulse.
                    if (_OverlapPaper != newOverlapPaper)
                    {
                        if (_OverlapPaper)
                        {
                            _OverlapPaper.OnStampExit();
                        }
                        _OverlapPaper = newOverlapPaper;
                        if (_OverlapPaper)
                        {
                            _OverlapPaper.OnStampEnter();
                        }
                    }
                    if (_OverlapType == EOverlapType.Paper)
                    {
                        _OverlapPaperTime += CMSceneLogic.Get().SceneTimeDelta;
                    }
                    else
                    {
                        _OverlapPaperTime = 0;
                    }
                }
            }

            float scaleM = 1;
            // With a speed of 20 the pulse period is 0.1 s, so the stamp flickers much faster than
            // a paper.
            if (_myDraggable.IsBeingDragged == false && _myDraggable.IsSnappingBackToStart == false && _MouseOverTime > 0)
            {
                _mySpriteRenderes[0].color = _HilighColor;
                _mySpriteRenderes[1].color = _HilighColor;

                scaleM = 1 + Mathf.Sin(_MouseOverTime * 3.14f * _HilightScaleSpeed) * _HilightScaleMul;
            }
            else if(_myDraggable.IsBeingDragged && CMOfficeLogic.sInstance.IsOnTable(gameObject) == false)
            {
                _mySpriteRenderes[0].color = _CantDropColor;
                _mySpriteRenderes[1].color = _CantDropColor;
                scaleM = 1;
            }
            else
            {
                _mySpriteRenderes[0].color = _DefaultColor;
                 _mySpriteRenderes[1].color = _DefaultColor;
                scaleM = 1;
            }

            // The scale is always derived from the spawn scale, so the pulse never accumulates.
            transform.localScale = new Vector3(_SpawnScale.x * scaleM, _SpawnScale.y * scaleM, _SpawnScale.z * scaleM);
        }

        public void OnDragStart()
        {
            _MouseOverTime = 0f;
        }

        public void OnDragEnd()
        {
            if (_OverlapPaper)
            {
                // Short-circuiting means `QuotasStampCheck` is only called for an unstamped paper.
                // A stamped paper or a failed check sends the stamp back with no stamping.
                if (_OverlapType != EOverlapType.Paper || CMOfficeLogic.Get().QuotasStampCheck(_OverlapPaper, this) == false)
                {
                    _myDraggable.BounceToPreDragPosition();
                }
                else
                {
                    _OverlapPaper.OnStamped(this);
                    HeadlinerVibrator.DoPaperStamped();
                    PlayStampAnimation();
                    // This flag is set after `PlayStampAnimation`, which clears it. The bounce
                    // then happens in `OnGameUpdate` when the animation finishes.
                    _BounceToPreDragPositonAfterStamp = true;
                }
            }
            else
            {
                // With no paper under it, the stamp stays where it was dropped if that spot is on
                // the table.
                if (CMOfficeLogic.sInstance.IsOnTable(gameObject) == false)
                {
                    _myDraggable.BounceToPreDragPosition();
                }
            }
        }

        public void PlayStampAnimation()
        {
            _StampingStartTime = CMOfficeLogic.Get().SceneTime;
            _BounceToPreDragPositonAfterStamp = false;
        }

        /// <summary>
        /// Mouse events are ignored while dragging so the hover timer does not run while the stamp
        /// is carried.
        /// </summary>
        public void OnMouseEnter()
        {
           if(_myDraggable.IsBeingDragged)
           {
               return;
           }
            _MouseOverTime = 0;
        }
        public void OnMouseExit()
        {
            if (_myDraggable.IsBeingDragged)
            {
                return;
            }
            _MouseOverTime = 0;
        }

        public void OnMouseOver()
        {
            if (_myDraggable.IsBeingDragged)
            {
                return;
            }
            _MouseOverTime += CMSceneLogic.Get().SceneTimeDelta;
        }

    }
}
