namespace HeadlinerEp2
{
  using UnityEngine;
  using UnityEngine.UI;
  using UnityEngine.EventSystems;
  using Headliner;
  using K;

  /// <summary>
  /// Keeps the keyboard or gamepad selection inside the scroll viewport by easing the vertical
  /// scroll towards the selected item every frame. Pointer mode is left alone.
  /// </summary>
  public class CMHeadlinerEp2ShopScreen_ViewportScroller : MonoBehaviour
  {
    //  References
    protected ScrollRect  _ScrollRect;
    protected RectTransform _ContentPanel;

    //  Configurations
    public float  _YOffset; //  offset this for more control over the snap
    public float  _ScrollSpeed = 1.0f;

    //  State variables
    protected float _DesiredVertical = -1;

    //---------------------------------------------------------------------------------------------
    private void Start()
    {
      _ScrollRect = K.Unity.GetThisOrChildComponentRecursive<ScrollRect>(gameObject);
      _ContentPanel = _ScrollRect.content;
    }

    //-------------------------------------------------------------------------
    private void Update()
    {
      if (Inputter.IsPointerMode())
        return;

      GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
      // Selections outside the content panel, such as the exit button, must not move the scroll.
      if (selectedObj == null || !selectedObj.transform.IsChildOf(_ContentPanel.transform))
        return;

      RectTransform rect = selectedObj.GetComponent<RectTransform>();
      if (rect)
      {
        float vDelta = 0;
        float height = 0;

        RectTransform rectOrig = rect;
        // Walks up from the selected rect to the content panel and sums the offsets and heights of
        // every ancestor, and of the selected item itself only when it sits directly under the
        // panel. It bails out if the chain ends before reaching the panel.
        while (rect != _ContentPanel)
        {
          if (rect != rectOrig || rect.parent == _ContentPanel.transform)
          {
            vDelta += Mathf.Abs(rect.anchoredPosition.y);
            height += Mathf.Abs(rect.rect.height);
          }

          if (rect.parent == null)
            return;

          rect = rect.parent.GetComponent<RectTransform>();
          if (rect == null)
          {
            return;
          }
        }

        // Example: content 1000 high, ancestors 100 high, vDelta 300 gives 1 - 300/900, about
        // 0.67. The result is clamped to 0..1, where 1 is the top.
        float scrollTotalDist = _ContentPanel.rect.height - height;
        vDelta += _YOffset;   //  Allow self-correction for smaller items

        _DesiredVertical = Mathf.Clamp01(1 - vDelta / scrollTotalDist);

        float scrollDelta = _ScrollRect.verticalNormalizedPosition - _DesiredVertical;
        // Unscaled time keeps scrolling working while the game is paused or slowed.
        float clampedScrollspeed = Time.unscaledDeltaTime * _ScrollSpeed;
        // Snaps when closer than one frame's step, so the position doesn't oscillate around the
        // target.
        if (Mathf.Abs(scrollDelta) < clampedScrollspeed)
        {
          _ScrollRect.verticalNormalizedPosition = _DesiredVertical;
        }
        else
        {
          _ScrollRect.verticalNormalizedPosition -= Mathf.Sign(scrollDelta) * Time.unscaledDeltaTime * _ScrollSpeed;
        }
      }
    }

    //-------------------------------------------------------------------------
    //  Snaps target into the center of this viewport.
    public void SnapTo(RectTransform inTarget)
    {
      // Forces the layout to update first so the target's world position is current before it is
      // converted.
      Canvas.ForceUpdateCanvases();

      Vector3 targetPos = inTarget.position;
      targetPos.x = _ContentPanel.position.x;
      targetPos.y += _YOffset;

      // Shifts the content by the distance between its own pivot and the target, both in
      // scroll-rect space, so the target lands at the content's reference point.
      _ContentPanel.anchoredPosition =
              (Vector2)_ScrollRect.transform.InverseTransformPoint(_ContentPanel.position)
              - (Vector2)_ScrollRect.transform.InverseTransformPoint(targetPos);
    }
  }
}
