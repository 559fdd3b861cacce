/*
 * Represents one newspaper lying on the office desk. It can be dragged, zoomed by its height on
 * screen, and stamped. `InitFromData` fills the child UI elements from a `CNewspaper`, its author
 * and its topic. `OnGameUpdate` runs every frame: it sets the tint and pulse from mouse, stamp and
 * drag state, keeps a linked partner paper beside this one while it moves, and scales the paper up
 * as it rises. `CMOfficeStamp` drives the stamp-hover timer through `OnStampEnter`/`OnStampExit`
 * and finishes a stamp through `OnStamped`, which records the decision and stamps a linked partner
 * with the opposite verdict. `OnGameStart` must run first, because it caches the components and
 * base scale that the update uses.
 */
using K;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Headliner.Newspapers;


namespace Headliner
{
    public class CMOfficeNewspaper : CMBaseBehaviour
    {
        /// <summary>
        /// The partner paper is moved alongside this one while dragging and receives the opposite
        /// stamp.
        /// </summary>
        [Header("Linking")]
        public CMOfficeNewspaper _LinkedTo;

        /// <summary>
        /// Once set, the paper counts as an invalid stamp target for `CMOfficeStamp`, and it stops
        /// the linked-partner stamping from bouncing back to this paper.
        /// </summary>
        [Header("Runtimes")]
        public bool _WasStamped = false;

        /// <summary>
        /// Captured once at game start. Zoom and pulse are always multiplied against it, so the
        /// scale never compounds across frames.
        /// </summary>
        protected Vector3 _BaseScale;
        /// <summary>
        /// Ranges from 0, at or below the near height, to 3 at the far height. A value of 0 is what
        /// enables the can't-drop tint while dragging.
        /// </summary>
        protected float _CurrentZoomLevel;
        public float CurrentZoomLevel { get { return _CurrentZoomLevel; } }

        public CMOfficeColliderTracker _StampingArea;
        protected CMOfficeDragable _myDraggable;
        protected SpriteRenderer _mySpriteRendere;

        public CNewspaper _Data;
        public CNewspaperAuthor _Author;

        [Header("Mouse Hilight")]
        public Color _DefaultColor = new Color(0.8f, 0.8f, 0.8f, 1);
        public Color _HilighColor = new Color(1, 1, 1, 1);
        public Color _CantDropColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public float _HilightScaleMul = 0.03f;
        public float _HilightScaleSpeed = 1.0f; // hz
        protected float _MouseOverTime = 0f;
        public bool _LinkedIsLeft = true;
        /// <summary>
        /// Holds the scene time at which a stamp started hovering this paper, or -1 when no stamp
        /// is over it.
        /// </summary>
        protected float _StampEnterTime = -1f;

        public override void OnGameStart()
        {
            _BaseScale = new Vector3(gameObject.transform.localScale.x,
                gameObject.transform.localScale.y,
                gameObject.transform.localScale.z
                );
            _StampingArea = K.Unity.GetChildComponentRecursive<CMOfficeColliderTracker>(gameObject, "StampingArea");
            _myDraggable = GetComponent<CMOfficeDragable>();
            _mySpriteRendere = GetComponent<SpriteRenderer>();
            if(_LinkedTo)
            {
                // The side is computed once at start. It fixes which way
                // `SyncLinkedToPaperPosition` offsets the partner.
                _LinkedIsLeft = transform.position.x < _LinkedTo.transform.position.x;
            }
        }

        /// <summary>
        /// Returns the string unchanged when no `CTextPreparer` exists. Otherwise it prepares the
        /// string under the given object name, defaulting to "newspaperarticle".
        /// </summary>
        protected string PrepareStr(string inStr, string inObjectName = null)
        {
            if(string.IsNullOrEmpty(inObjectName))
            {
                inObjectName = "newspaperarticle";
            }
            if(CTextPreparer.Get() != null)
            {
                return CTextPreparer.Get().Prepare(inStr, inObjectName);
            }
            return inStr;
        }

        public void InitFromData(CNewspaper inData)
        {
            _Data = inData;
            _Author = CMNewspaperDataBase.Get().GetAuthor(_Data._Author);

            UnityEngine.UI.Text title = gameObject.GetChildComponentRecursive<UnityEngine.UI.Text>("Title");
            UnityEngine.UI.Text body = gameObject.GetChildComponentRecursive<UnityEngine.UI.Text>("Body");
            UnityEngine.UI.Text author = gameObject.GetChildComponentRecursive<UnityEngine.UI.Text>("Author");
            UnityEngine.UI.Image authorImage = gameObject.GetChildComponentRecursive<UnityEngine.UI.Image>("AuthorImage");
            UnityEngine.UI.Image image = gameObject.GetChildComponentRecursive<UnityEngine.UI.Image>("Image");
            UnityEngine.UI.Image topicIcon = gameObject.GetChildComponentRecursive<UnityEngine.UI.Image>("TopicIcon");

            // When the Body object carries a `HyphenationJpn` component, that component receives
            // the body text. The plain `Text` reference is nulled so the body is not also written
            // as ordinary text.
            HyphenationJpn bodyJp = gameObject.GetChildComponentRecursive<HyphenationJpn>("Body");
            if(bodyJp)
            {
                body = null;
            }

            if (image) image.sprite = _Data._Image;
            if (title) title.text = PrepareStr(_Data._Title);

            if(bodyJp)
            {
                bodyJp.GetText(PrepareStr(_Data._Body));
            }
            if (body) body.text = PrepareStr(_Data._Body);

            if(_Author != null)
            {
                // Builds rich text with the author name in bold, a newline, and then the tagline
                // in italics.
                if (author) author.text = "<b>" + PrepareStr(_Author._Name, "NewspaperAuthorName") + "</b>\n<i>" + PrepareStr(_Author._Tagline, "NewspaperAuthorTag") + "</i>";
                if (authorImage) authorImage.sprite = _Author._Image;
            }

            CNewspaperTopic topic = CMNewspaperDataBase.Get().GetTopic(_Data._Topic);
            if (topicIcon)
            {
                int topicsFromDay = CMScenarioInfo.Get()._ShowTopicIconsFromDay;
                // The icon is hidden before the configured day. With a threshold of 3, it is
                // hidden on day 2 and shown from day 3 on. The missing-topic error is only reached
                // once the day threshold is met.
                if(CMScenarioProgress.Get().Vars._CurrentDay < topicsFromDay)
                {
                    topicIcon.gameObject.SetActive(false);
                }
                else if (topic != null)
                {
                    topicIcon.sprite = topic._Icon;
                }
                else
                {
                    LogErrorOnce("Failed to find topic [" + _Data._Topic + "] for paper " + _Data._ID);
                }
            }

            // The debug option appends the topic and its signed effect. An effect of 2 shows as
            // "+2", while -1 and 0 show as "-1" and "0" after a space.
            if (bodyJp && Globals.sCfg.GetBool("DEBUG.ShowOfficePaperEffects"))
            {
                bodyJp.GetText( PrepareStr(_Data._Body) +  "\n" + inData._Topic + (( inData._TopicEffect > 0 ) ? " +" : " ") + inData._TopicEffect );
            }
            if (body && Globals.sCfg.GetBool("DEBUG.ShowOfficePaperEffects"))
            {
                body.text = body.text + "\n" + inData._Topic + ((inData._TopicEffect > 0) ? " +" : " ") + inData._TopicEffect;
            }

        }

        public override void OnGameUpdate()
        {
            float scaleM = 1;
            // Time under a hovering stamp is added to the mouse hover time, so a stamp held over
            // the paper also makes it pulse.
            float mouseOverTime = _MouseOverTime + ((_StampEnterTime > 0) ? (CMSceneLogic.Get().SceneTime - _StampEnterTime) : 0);
            // Highlight and pulse need three things: the paper is not being dragged or snapping
            // back, it has some hover time, and it is either not under a stamp or not yet stamped.
            // An already stamped paper under a stamp therefore stays at the default tint.
            if (_myDraggable.IsBeingDragged == false  && _myDraggable.IsSnappingBackToStart == false && mouseOverTime > 0
                && (_StampEnterTime <= 0 || _WasStamped == false))
            {
                _mySpriteRendere.color = _HilighColor;

                // With `_HilightScaleMul` at 0.03 the scale swings between 0.97 and 1.03. At a
                // speed of 1 a full cycle takes 2 seconds.
                scaleM = 1 + Mathf.Sin(mouseOverTime * 3.14f * _HilightScaleSpeed) * _HilightScaleMul;
            }
            else if(_myDraggable.IsBeingDragged)
            {
                // The can't-drop tint is only shown while the paper is unzoomed and off the table,
                // so a paper raised into the zoom band still shows the highlight.
                if(_CurrentZoomLevel == 0 && CMOfficeLogic.sInstance.IsOnTable(gameObject) == false)
                {
                    _mySpriteRendere.color = _CantDropColor;
                }
                else
                {
                    _mySpriteRendere.color = _HilighColor;
                }
                scaleM = 1;
            }
            else
            {
                _mySpriteRendere.color = _DefaultColor;
                scaleM = 1;
            }

            if (_LinkedTo != null)
            {
                if (_myDraggable.IsBeingDragged || _myDraggable.IsSnappingBackToStart)
                {
                    // The partner follows only while this paper is dragged or snapping back.
                    // Otherwise each paper keeps its own position.
                    SyncLinkedToPaperPosition();
                }
            }


            // zoom when up top
            float zoomNearRange = -1f;
            float zoomFarRange = 1f;
            float zoomMax = 3f;
            Vector3 pos = this.transform.position;

            if(pos.y > zoomNearRange)
            {
                    // Zoom ramps linearly between y = -1 and y = 1. At y = 0 the fraction is (1 -
                    // 0) / 2 = 0.5, so zlerp is 0.5, the zoom is 1.5 and the scale is base.x *
                    // 2.5. All three axes use `_BaseScale.x` here.
                    float zlerp = 1f - Mathf.Clamp01( (zoomFarRange - transform.position.y) / (zoomFarRange - zoomNearRange) ) ;
                    _CurrentZoomLevel = zlerp * zoomMax;
                    float zls = _BaseScale.x * (1f + _CurrentZoomLevel) * scaleM;
                    gameObject.transform.localScale = new Vector3(zls, zls, zls);
            }    
            else
            {
                _CurrentZoomLevel = 0f;
                // Below the zoom band each axis keeps its own base scale, multiplied only by the
                // pulse.
                gameObject.transform.localScale = new Vector3(_BaseScale.x * scaleM, _BaseScale.y * scaleM, _BaseScale.z * scaleM);
            }


        }

        public void SyncLinkedToPaperPosition()
        {
            if(_LinkedTo != null)
            {
                // The offset is the sprite's width times the current x scale, so the partner stays
                // edge to edge at any zoom. It sits to the right when this paper is on the left.
                float sprSize = _mySpriteRendere.size.x;
                 
                _LinkedTo.transform.position = this.transform.position + Vector3.right * sprSize * transform.localScale.x * (_LinkedIsLeft ? 1 : -1); 
            }
        }

        public void OnStamped(CMOfficeStamp inStamper)
        {
            OnStamped(inStamper.transform.position, inStamper._StamperType);
        }


        public void OnStamped(Vector3 inStampPos, CMOfficeStamp.EType inStampType)
        {
            // The flag is set before the partner is stamped. The partner's recursive call then
            // sees this paper as already stamped and does not stamp it back.
            _WasStamped = true;
            _MouseOverTime = 0;

            // Only stampable papers report approve or ban to `CMNewspaperDataState`. Non-stampable
            // ones still get the mark sprite.
            if(_Data.IsStampable() )
            {
                CMNewspaperDataState.Get().ApproveOrBan( _Data._ID , inStampType == CMOfficeStamp.EType.Ok  );
            }

            // spawn the stamped mark just below the stamp position
            var smark = new GameObject("StampMark");
            // The mark is placed 0.5 below the stamp in world space. Parenting keeps that world
            // position, and then the local z is set to -0.4, which is nearer the camera under the
            // smaller-z convention used in `CMOfficeStamp`.
            Vector3 smarkpos = (inStampPos);
            smarkpos.y -= 0.5f;
            smark.transform.position = smarkpos;
            smark.transform.parent = gameObject.transform;
            smark.transform.localPosition = new Vector3(smark.transform.localPosition.x, smark.transform.localPosition.y, -0.4f);
            smark.transform.localScale = new Vector3(1f, 1f, 1f);
            var smarkrenderer = smark.AddComponent<SpriteRenderer>();
            smarkrenderer.sprite = inStampType == CMOfficeStamp.EType.Ok ? CMOfficeLogic.Get()._StampMarkOK : CMOfficeLogic.Get()._StampMarkBad;

            // if we are linked, stamp it too
            if (_LinkedTo && _LinkedTo._WasStamped == false)
            {
                var linkstamppos = _LinkedTo.transform.position;
                // The partner is stamped at its own position with the opposite type, so approving
                // one paper of a pair bans the other and vice versa.
                _LinkedTo.OnStamped(linkstamppos, inStampType == CMOfficeStamp.EType.Ok ? CMOfficeStamp.EType.Bad : CMOfficeStamp.EType.Ok);
            }
        }


        /// <summary>
        /// Entering and leaving both reset the timer, so the pulse always starts from zero on a new
        /// hover.
        /// </summary>
        public void OnMouseEnter()
        {
            _MouseOverTime = 0;
        }
        public void OnMouseExit()
        {
            _MouseOverTime = 0;
        }

        public void OnMouseOver()
        {
            _MouseOverTime += CMSceneLogic.Get().SceneTimeDelta;
        }

        /// <summary>
        /// Called by `CMOfficeStamp` when this paper becomes its overlap target. The exit call
        /// restores -1.
        /// </summary>
        public void OnStampEnter()
        {
            _StampEnterTime = CMSceneLogic.Get().SceneTime;
        }
        public void OnStampExit()
        {
            _StampEnterTime = -1;
        }
    }
}
