/*
 * Lets a gamepad or keyboard player work the office newspaper desk without dragging. Horizontal
 * input picks one paper and slides it to the center, stacking the papers before it on the left and
 * those after it on the right. Submit or Cancel stamps that paper with the OK or bad stamp. Stamps
 * are animated in code through EStampMotion: they move to the paper, stamp for the stamp's
 * duration, then move back. Starting a mouse drag clears this mode's selection and stamp, and the
 * exit button leaves the office only once the office logic reports all papers processed.
 */
using K;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2Office_ControllerMode : Headliner.CMBaseBehaviour
    {
        /// <summary>
        /// None means no stamp is in use; OnGameUpdate advances MovingIn and MovingBack, and
        /// Stamping ends when the OnStampFinishedStamping invoke fires.
        /// </summary>
        protected enum EStampMotion
        {
            None,
            MovingIn,
            Stamping,
            MovingBack,
        }

        [Header("Positioning")]
        public GameObject _wpNewspapersLeftStack;
        public GameObject _wpNewspapersRightStack;
        public GameObject _wpNewspapersCenter;
        public GameObject _wpNewspapersCenterLinked;

        [Header("Stamps")]
        public Headliner.CMOfficeStamp _StampOK;
        public Headliner.CMOfficeStamp _StampBad;


        #region Locals
        /// <summary>
        /// Counts down by scene time; navigation input is read only once it reaches zero, giving
        /// one paper step per _InputCheckInterval while the stick is held.
        /// </summary>
        protected float _InputCheckTimer;

        #endregion

        [Header("Movement")]
        public float _MoveSpeed = 5.0f;
        public float _InputCheckInterval = 1f;

        /// <summary>
        /// -1 means no paper is selected; any other value is an index into _Newspapers.
        /// </summary>
        protected int _CurrentPaperIndex = -1;
        public int CurrentPaperIndex { get { return _CurrentPaperIndex; } }

        protected EStampMotion _StampMotion;
        protected Headliner.CMOfficeStamp _CurrentStamp;
        protected Vector3 _StampStartPos;

        protected List<Headliner.CMOfficeNewspaper> _Newspapers = new List<Headliner.CMOfficeNewspaper>();

        [Header("Misc")]
        public AudioClip _SfxExiting;


        public Headliner.CMOfficeNewspaper GetCurrentPaper()
        {
            // Returns null while nothing is selected.
            if (_CurrentPaperIndex < 0)
            {
                return null;
            }

            return _Newspapers[_CurrentPaperIndex];
        }

        /// <summary>
        /// Starting a mouse drag drops controller selection and sends any stamp in progress back to
        /// where it started, so neither moves papers.
        /// </summary>
        public void MsgOfficeOnDragBegin(Headliner.CMOfficeDragable inDragable)
        {
            if (_CurrentStamp != null)
            {
                CancelInvoke("OnStampFinishedStamping");
                _CurrentStamp.transform.position = new Vector3(_StampStartPos.x, _StampStartPos.y, _CurrentStamp.transform.position.z);
            }
            // Clearing the index also stops OnGameUpdate from laying out papers and moving a stamp
            // until a direction is pressed again.
            _CurrentPaperIndex = -1;
            _CurrentStamp = null;
            _StampMotion = EStampMotion.None;
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            foreach (var paper in CMHeadlinerEp2OfficeLogic.Get().NewspaperGOs)
            {
                // Of the papers with a _LinkedTo partner, only those with _LinkedIsLeft join the
                // list; a linked paper is placed at _wpNewspapersCenterLinked, and
                // SyncLinkedToPaperPosition is called after each move.
                if (paper._LinkedTo != null && !paper._LinkedIsLeft)
                {
                    continue;
                }

                _Newspapers.Add(paper);
            }
        }

        public override void OnGameUpdate()
        {
            base.OnGameUpdate();

            _InputCheckTimer -= CMHeadlinerEp2OfficeLogic.Get().SceneTimeDelta;

            // No new paper can be chosen while a stamp is in use.
            if (_InputCheckTimer <= 0f && _CurrentStamp == null)
            {
                float sensitivity = Headliner.Globals.sCfg.GetFloat("OFFICE.ControllerModeSensitivity", 0.05f);
                float input = Headliner.Inputter.GetAxisHorizontalOrArrows();

                // Positive input steps toward lower indices and negative input toward higher ones;
                // with no selection, either direction starts at the last paper. With three papers,
                // pressing right from -1 gives 2, then 1, then 0, and further right input keeps 0.
                if (input > sensitivity)
                {
                    bool addSfx = false;

                    if (_CurrentPaperIndex == -1)
                    {
                        _CurrentPaperIndex = _Newspapers.Count - 1;
                        addSfx = true;
                    }
                    else if (_CurrentPaperIndex > 0)
                    {
                        _CurrentPaperIndex--;
                        addSfx = true;
                    }

                    // The timer reset and BringToTop run even at either end, but the pickup sound
                    // plays only when the selection changed.
                    _InputCheckTimer = _InputCheckInterval;
                    CMHeadlinerEp2OfficeLogic.Get().BringToTop(_Newspapers[_CurrentPaperIndex].gameObject);

                    if (addSfx)
                    {
                        var sfx = _Newspapers[_CurrentPaperIndex].GetComponent<Headliner.CMOfficeDragable>()._SfxPickup;
                        if (sfx)
                        {
                            Headliner.Audio.CMSceneMusicController.PlaySFX(sfx);
                        }
                    }
                }
                else if (input < -sensitivity)
                {
                    bool addSfx = false;

                    if (_CurrentPaperIndex == -1)
                    {
                        _CurrentPaperIndex = _Newspapers.Count - 1;
                        addSfx = true;
                    }
                    else if (_CurrentPaperIndex < (_Newspapers.Count - 1))
                    {
                        _CurrentPaperIndex++;
                        addSfx = true;
                    }

                    _InputCheckTimer = _InputCheckInterval;
                    CMHeadlinerEp2OfficeLogic.Get().BringToTop(_Newspapers[_CurrentPaperIndex].gameObject);

                    if (addSfx)
                    {
                        var sfx = _Newspapers[_CurrentPaperIndex].GetComponent<Headliner.CMOfficeDragable>()._SfxPickup;
                        if (sfx)
                        {
                            Headliner.Audio.CMSceneMusicController.PlaySFX(sfx);
                        }
                    }
                }
            }

            if (_CurrentPaperIndex != -1)
            {
                var paper = _Newspapers[_CurrentPaperIndex];
                // Runs every frame, so the layout glides at _MoveSpeed instead of jumping; linked
                // papers use their own center waypoint.
                MoveGameObjectTo(paper.gameObject, paper._LinkedTo == null ? _wpNewspapersCenter : _wpNewspapersCenterLinked);

                paper.SyncLinkedToPaperPosition();

                //left
                for (int i = 0; i < _CurrentPaperIndex; i++)
                {
                    MoveGameObjectTo(_Newspapers[i].gameObject, _wpNewspapersLeftStack);
                    _Newspapers[i].SyncLinkedToPaperPosition();
                }

                //right
                for (int i = _CurrentPaperIndex + 1; i < _Newspapers.Count; i++)
                {
                    MoveGameObjectTo(_Newspapers[i].gameObject, _wpNewspapersRightStack);
                    _Newspapers[i].SyncLinkedToPaperPosition();
                }

                // Each paper takes one stamp, and only if its data allows stamping and the office
                // logic's quota check accepts that stamp.
                if (!paper._WasStamped && paper._Data.IsStampable())
                {
                    // Submit stamps OK and Cancel stamps bad, both on button release.
                    if (Headliner.Inputter.GetButtonUp_Submit())
                    {
                        if (Headliner.CMOfficeLogic.Get().QuotasStampCheck(paper, _StampOK))
                        {
                            UseStamp(_StampOK);
                        }
                    }
                    else if (Headliner.Inputter.GetButtonUp_Cancel())
                    {
                        if (Headliner.CMOfficeLogic.Get().QuotasStampCheck(paper, _StampBad))
                        {
                            UseStamp(_StampBad);
                        }
                    }
                }


                // While a stamp is in use it is raised above the papers every frame before its
                // motion advances.
                if (_CurrentStamp != null)
                {
                    //prepare in front od curent paper
                    CMHeadlinerEp2OfficeLogic.Get().BringToTop(_CurrentStamp.gameObject);

                    if (_StampMotion == EStampMotion.MovingIn)
                    {
                        // The paper is marked as stamped, and the animation, drop sound and
                        // vibration start, only once the stamp reaches the paper.
                        if (MoveGameObjectTo(_CurrentStamp.gameObject, paper.gameObject))
                        {
                            _StampMotion = EStampMotion.Stamping;
                            _Newspapers[_CurrentPaperIndex].OnStamped(_CurrentStamp);
                            _CurrentStamp.PlayStampAnimation();

                            var dragable = _CurrentStamp.GetComponent<Headliner.CMOfficeDragable>();
                            if (dragable)
                            {
                                if (dragable._SfxDrop)
                                {
                                    Headliner.Audio.CMSceneMusicController.PlaySFX(dragable._SfxDrop);
                                }
                            }

                            Headliner.HeadlinerVibrator.DoPaperStamped();

                            // Invoke is name-based, so renaming OnStampFinishedStamping breaks
                            // both this call and the CancelInvoke in MsgOfficeOnDragBegin.
                            Invoke("OnStampFinishedStamping", _CurrentStamp.GetStampDuratio());
                        }

                    }
                    else if (_StampMotion == EStampMotion.MovingBack)
                    {
                        // Once the stamp is back at its start it is released, and navigation input
                        // is accepted again.
                        if (MoveGameObjectTo(_CurrentStamp.gameObject, _StampStartPos))
                        {
                            _CurrentStamp = null;
                            _StampMotion = EStampMotion.None;
                        }
                    }
                }

            }


            //game input basee button
            if (Headliner.Inputter.GetButtonUp_ExitOffice())
            {
                // Exit input is ignored until every paper counts as processed; the exit sound
                // plays only when the exit is requested.
                if (CMHeadlinerEp2OfficeLogic.Get().HasProcessedAllPapers())
                {
                    CMHeadlinerEp2OfficeLogic.Get().OnWantToExit();

                    if (_SfxExiting)
                    {
                        Headliner.Audio.CMSceneMusicController.PlaySFX(_SfxExiting);
                    }
                }
            }

        }

        protected bool MoveGameObjectTo(GameObject inGO, GameObject inPosGO)
        {
            return MoveGameObjectTo(inGO, inPosGO.transform.position);
        }

        /// <summary>
        /// Moves inGO toward inPos at _MoveSpeed per scene second, keeping its own z, and returns
        /// true once it is there. For example, speed 5 and a 0.02 second frame give 0.1 units per
        /// step, so a remaining gap of 0.05 snaps to the target and returns true.
        /// </summary>
        protected bool MoveGameObjectTo(GameObject inGO, Vector3 inPos)
        {
            Vector3 targetPos = inPos;
            targetPos.z = inGO.transform.position.z;

            if (inGO.transform.position != targetPos)
            {
                //pre-calculate
                Vector3 dirToTarget = targetPos - inGO.transform.position;
                float dist = dirToTarget.magnitude;

                float distTravele = _MoveSpeed * CMHeadlinerEp2OfficeLogic.Get().SceneTimeDelta;

                // Snapping when the step would reach or pass the target avoids overshooting and
                // lets callers detect arrival.
                if (distTravele >= dist)
                {
                    inGO.transform.position = targetPos;
                    return true;
                }
                else
                {
                    dirToTarget.Normalize();
                    inGO.transform.position += dirToTarget * _MoveSpeed * CMHeadlinerEp2OfficeLogic.Get().SceneTimeDelta;
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        protected void UseStamp(Headliner.CMOfficeStamp inStamp)
        {
            // A second stamp request is ignored until the current stamp has moved back.
            if (_CurrentStamp != null)
            {
                return;
            }

            _CurrentStamp = inStamp;
            // The position captured here is where MovingBack and MsgOfficeOnDragBegin return the
            // stamp.
            _StampStartPos = _CurrentStamp.transform.position;
            _StampMotion = EStampMotion.MovingIn;
           
            CMHeadlinerEp2OfficeLogic.Get().BringToTop(_CurrentStamp.gameObject);
        }

        protected void OnStampFinishedStamping()
        {
            _StampMotion = EStampMotion.MovingBack;
        }

    }
}
