/*
 * Turns a horizontal or vertical ScrollRect into a paged carousel whose pages are the content's
 * children. Awake caches the ScrollRect and its direction; Setup, called once the children exist,
 * counts the pages, derives the normalized gap between them and hooks UpdatePanel to scroll
 * changes so the current page follows the position. A drag ends in OnEndDrag, which picks a page
 * from the release velocity, and an edge tap calls GoToPrevious or GoToNext; both set a target
 * that Update eases toward each frame. Update also reports content movement each frame, and
 * optional dots mirror the current page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using RenneVan;

public class ScrollRectHelper : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{
    public enum Direction
    {
        HORIZONTAL = 0,
        VERTICAL = 1
    }

    public delegate void Callback();
    /// <summary>
    /// Raised from Update once an eased snap comes within 0.0001 of its target.
    /// </summary>
    public Callback m_OnRepositionComplete;

    public delegate void PositionCallback(Vector2 i_DeltaPos);
    /// <summary>
    /// Gets the content's anchored-position change since the last frame, and is called only when
    /// that change is nonzero.
    /// </summary>
    public PositionCallback m_OnMotion;

    public delegate void PanelCallback(int i_PreviousPanel, int i_CurrentPanel);
    /// <summary>
    /// Gets the previous and new page index; a previous index of -1 is passed as 0.
    /// </summary>
    public PanelCallback m_OnPanelChanged;

    [Header("SCROLL RECT")]
    public bool m_EnableAutoCenter = true;
    /// <summary>
    /// Compared with the ScrollRect's horizontal velocity in OnEndDrag: a faster release snaps in
    /// the direction of travel and plays the slide sound.
    /// </summary>
    public float m_RecenterVelocityThreshold = 100.0f;
    [Tooltip("Auto Center when the minimum velocity has been reached. (Set to 0 for instant auto center)")]
    public float m_MinVelocityThreshold = 0.0f;
    public float m_ScrollRepositionSpeed = 5.0f;
    public RectTransform m_Content;

    [Header("NEXT/PREVIOUS")]
    public bool m_EnableNextPrevious = false;
    /// <summary>
    /// Fraction of the viewport width on each side that counts as a previous or next tap.
    /// </summary>
    public float m_ClickPercentage = 0.25f;

    [Header("Sound")]
    [Enum(typeof(AudioID_Global))] public string m_SlideSound = string.Empty;

    [Header("DOTS")]
    public bool m_EnableDots = false;
    public GameObject m_DotPrefab = default;
    public Transform m_DotsTransform = default;
    public Sprite m_SelectedDot = default;
    public Sprite m_UnselectedDot = default;

    private RectTransform m_ScrollRectTransform = default;
    private Direction m_Direction = default;
    /// <summary>
    /// Stays -1 until Setup or SetPanel picks a page.
    /// </summary>
    private int m_CurrentPanel = -1;
    private bool m_HasBeenInitialized = false;
    private bool m_StartReposition = false;
    /// <summary>
    /// Set by an edge tap so that OnEndDrag leaves that snap alone; cleared when a snap lands or a
    /// drag starts.
    /// </summary>
    private bool m_HasBeenClicked = false;
    private List<Image> m_DotsList = new List<Image>();

    public int m_ItemCount = 0;
    private int m_PreviousPanel = 0;
    private Vector2 m_DeltaPos = new Vector2(0, 0);
    /// <summary>
    /// Content anchored position from the last frame, used to derive m_DeltaPos.
    /// </summary>
    private Vector2 m_PreviousPosition = new Vector2(0, 0);
    private float m_TargetScrollPosition = 0.0f;
    /// <summary>
    /// Normalized scroll distance between adjacent pages, set in Setup.
    /// </summary>
    private float m_GapPercentage = 0.0f;
    private float m_CurrentVelocity = 0.0f;
    /// <summary>
    /// This field and the two below are pixel sizes read in Setup and used only by SetPosition.
    /// </summary>
    private float m_ItemWidth = 0.0f;
    private float m_TotalPadding = 0.0f;
    private float m_Spacing = 0.0f;
    private ScrollRect m_ScrollRect = default;
    private GameObject m_CreatedDot = default;

    public int CurrentPanel
    {
        get { return m_CurrentPanel; }
    }

    public ScrollRect ScrollRect
    {
        get { return m_ScrollRect; }
    }

    public RectTransform Content
    {
        get { return m_ScrollRect.content; }
    }

    public Vector2 DeltaPosition
    {
        get { return m_DeltaPos; }
    }

    private void Awake()
    {
        SetComponents(); //Internal setup
    }

    private void OnEnable()
    {
        // Awake has already run, so m_ScrollRect is set; clearing the target and the velocity
        // keeps a re-enabled view from carrying old inertia or easing back to an old page.
        m_TargetScrollPosition = 0.0f;
        m_ScrollRect.velocity = Vector2.zero;
    }

    private void Update()
    {
        if (m_StartReposition)
        {
            float l_ScrollPosition;

            if(m_Direction == Direction.HORIZONTAL)
            {
                // Lerping by speed times frame time closes a share of the remaining gap each
                // frame: at speed 5 and 60 fps that is about 8% per frame, so the motion slows as
                // it nears the target.
                m_ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(m_ScrollRect.horizontalNormalizedPosition, m_TargetScrollPosition, m_ScrollRepositionSpeed * Time.deltaTime);
                l_ScrollPosition = m_ScrollRect.horizontalNormalizedPosition;
            }
            else
            {
                m_ScrollRect.verticalNormalizedPosition = Mathf.Lerp(m_ScrollRect.verticalNormalizedPosition, m_TargetScrollPosition, m_ScrollRepositionSpeed * Time.deltaTime);
                l_ScrollPosition = m_ScrollRect.verticalNormalizedPosition;
            }

            // The lerp only approaches the target, so easing stops once it is within 0.0001.
            if(Mathf.Abs(l_ScrollPosition - m_TargetScrollPosition) <= 0.0001f)
            {
                m_StartReposition = false;
                m_HasBeenClicked = false;
                if(m_OnRepositionComplete != null) m_OnRepositionComplete();
            }
        }

        // Runs every frame, whether or not a snap is in progress, so drags and jumps are reported
        // too.
        m_DeltaPos.x = m_Content.anchoredPosition.x - m_PreviousPosition.x;
        m_DeltaPos.y = m_Content.anchoredPosition.y - m_PreviousPosition.y;

        if(m_DeltaPos.sqrMagnitude > 0 && m_OnMotion != null) m_OnMotion(m_DeltaPos);

        m_PreviousPosition = m_Content.anchoredPosition;
    }

    private void SetCurrentPanel(int i_Current)
    {
        m_PreviousPanel = m_CurrentPanel;
        m_CurrentPanel = i_Current;

        if(m_PreviousPanel != m_CurrentPanel)
        {
            if (m_OnPanelChanged != null)
            {
                // Clamp maps only the initial -1 to 0; any other previous index passes through
                // unchanged.
                m_OnPanelChanged(Mathf.Clamp(m_PreviousPanel, 0, m_PreviousPanel), m_CurrentPanel);
            }
        }

        //dots
        if (m_EnableDots)
        {
            for (int i = 0; i < m_DotsList.Count; i++)
            {
                m_DotsList[i].sprite = (i == i_Current) ? m_SelectedDot : m_UnselectedDot;
            }
        }
    }

    private void UpdatePanel(Vector2 i_Position)
    {
        // Each page owns a band reaching half a gap on either side of its position: with 5 pages
        // the gap is 0.25, so a position of 0.3 falls in (0.125, 0.375] and selects page 1. With
        // one page the gap is 0, so every band is empty.
        for(int i = 0; i < m_ItemCount; i++)
        {
            if(   i_Position.x > (i * m_GapPercentage - (m_GapPercentage * 0.5f))
                && i_Position.x <= (i * m_GapPercentage + (m_GapPercentage * 0.5f))
                && i != m_CurrentPanel)
            {
                SetCurrentPanel(i);
            }
        }
    }

    private void SetPanelPercentage(int i_Panel, bool i_Instant = false)
    {
        // An instant move sets the position and the page now; otherwise Update eases toward the
        // target set below.
        if (i_Instant)
        {
            if(m_Direction == Direction.HORIZONTAL)
            {
                m_ScrollRect.horizontalNormalizedPosition = i_Panel * m_GapPercentage;
            }
            else
            {
                m_ScrollRect.verticalNormalizedPosition = i_Panel * m_GapPercentage;
            }
            SetCurrentPanel(i_Panel);
        }
        else m_StartReposition = true;

        m_TargetScrollPosition = i_Panel * m_GapPercentage;
    }

    private void ResetDelay()
    {
        // Invoked by name from Reset, so renaming it also means changing that string.
        m_ScrollRect.horizontalNormalizedPosition = 0.0f;
        m_ScrollRect.verticalNormalizedPosition = 0.0f;
        m_ScrollRect.velocity = Vector2.zero;
    }

    public void Setup()
    {
        // Lets Setup work even when it runs before Awake has cached the components.
        if (!m_HasBeenInitialized) SetComponents();

        m_ItemCount = m_Content.childCount;

        // Normalized distance between pages: 5 children give 1 / 4 = 0.25. A single page has none.
        m_GapPercentage = m_ItemCount > 1 ? 1.0f / (m_ItemCount - 1) : 0.0f;

        m_ScrollRect.onValueChanged.AddListener(UpdatePanel);

        // The content needs a HorizontalLayoutGroup and its first child a LayoutElement; without
        // them the lines below throw a null reference exception.
        HorizontalLayoutGroup l_HLayout = m_Content.GetComponent<HorizontalLayoutGroup>();

        m_TotalPadding = l_HLayout.padding.left + l_HLayout.padding.right;
        m_Spacing = l_HLayout.spacing;

        if (m_Content.childCount > 0)
        {
            // SetPosition treats every page as having this first child's minimum width.
            m_ItemWidth = m_Content.GetChild(0).GetComponent<LayoutElement>().minWidth;

            if (m_EnableDots)
            {
                for(int i = 0; i < m_ItemCount; i++)
                {
                    // One dot per page; parenting with worldPositionStays false keeps the prefab's
                    // local layout under the dots container.
                    m_CreatedDot = Instantiate(m_DotPrefab);
                    m_CreatedDot.transform.SetParent(m_DotsTransform, false);
                    m_DotsList.Add(m_CreatedDot.GetComponent<Image>());
                }
            }

            // Starting from -1, this raises m_OnPanelChanged(0, 0) and selects the first dot.
            SetCurrentPanel(0);
            m_ScrollRect.horizontalNormalizedPosition = 0.0f;
            m_ScrollRect.verticalNormalizedPosition = 0.0f;
        }
    }

    public void SetPosition(int i_Panel, float i_Offset = 0.0f)
    {
        // Pixel offset of the target page: with width 200, spacing 20 and padding 40, i_Panel 3
        // gives 2 * 220 - 40 = 400. The offset is then added and the result clamped between 0 and
        // the content width minus the ScrollRect's width.
        m_DeltaPos.x = (i_Panel - 1) * (m_ItemWidth + m_Spacing) - m_TotalPadding;
        m_DeltaPos.x += i_Offset;
        m_DeltaPos.x = Mathf.Clamp(m_DeltaPos.x,0, m_Content.sizeDelta.x - m_ScrollRectTransform.sizeDelta.x);

        // Negated along with x below, so the vertical anchored position stays as it was.
        m_DeltaPos.y = -m_Content.anchoredPosition.y;
        // Moves the content left by the offset; Update overwrites m_DeltaPos on the next frame.
        m_Content.anchoredPosition = -m_DeltaPos;
    }

    public void SetPanel(int i_Panel, bool i_Instant = false)
    {
        // Out-of-range indices are ignored, including any index before Setup, when the count is 0.
        if(i_Panel < 0 || i_Panel >= m_ItemCount) return;

        SetCurrentPanel(i_Panel);
        SetPanelPercentage(i_Panel, i_Instant);

        // Syncs the stored position so that Update does not report an instant jump as motion.
        if(i_Instant) m_PreviousPosition = m_Content.anchoredPosition;
    }

    public void SetComponents()
    {
        m_HasBeenInitialized = true;
        // Needs a ScrollRect on the same GameObject.
        m_ScrollRect = GetComponent<ScrollRect>();
        m_ScrollRectTransform = m_ScrollRect.GetComponent<RectTransform>();

        if (m_Content == null) m_Content = m_ScrollRect.content;

        // A ScrollRect that scrolls both ways counts as horizontal.
        m_Direction = m_ScrollRect.horizontal ? Direction.HORIZONTAL : Direction.VERTICAL;
        m_PreviousPosition = m_Content.anchoredPosition;
    }

    public void Reset(bool i_Instant = false)
    {
        // Otherwise the position and velocity are zeroed 0.02 seconds later through Invoke.
        if (i_Instant) ResetDelay();
        else Invoke("ResetDelay", 0.02f);
    }

    public bool MinLimitReached()
    {
        return m_CurrentPanel == 0;
    }

    public bool MaxLimitReached()
    {
        // Before Setup the page is -1 and the count is 0, so this returns true.
        return m_CurrentPanel == m_ItemCount - 1;
    }

    public void GoToNext(bool directMove = false)
    {
        // Does not change m_CurrentPanel itself; UpdatePanel changes it as the scroll position
        // moves into the next page's band.
        if(m_CurrentPanel < m_ItemCount - 1)
        {
            if(!directMove)
            {
                m_TargetScrollPosition = (m_CurrentPanel+1) * m_GapPercentage;
                m_StartReposition = true;
            }
            else
            {
                m_ScrollRect.horizontalNormalizedPosition = ((m_CurrentPanel + 1) * m_GapPercentage);
            }

        }
    }

    public void GoToPrevious(bool directMove = false)
    {
        if(m_CurrentPanel > 0)
        {
            if(!directMove)
            {
                m_TargetScrollPosition = (m_CurrentPanel-1) * m_GapPercentage;
                m_StartReposition = true;
            }
            else
            {
                m_ScrollRect.horizontalNormalizedPosition = ((m_CurrentPanel - 1) * m_GapPercentage);
            }
        }
    }

    public void OnPointerClick(PointerEventData i_EventData)
    {
        if (m_EnableNextPrevious)
        {
            // Pointer travel of at most 10 screen pixels counts as a tap rather than a drag.
            if ((i_EventData.pressPosition - i_EventData.position).magnitude <= 10)
            {
                // With m_ClickPercentage 0.25, taps in the left quarter go back a page and taps in
                // the right quarter go forward. The tap is measured from the panel's own left edge.
                Vector2 l_LocalPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(m_ScrollRectTransform, i_EventData.position, i_EventData.pressEventCamera, out l_LocalPoint);
                float l_Percentage = (l_LocalPoint.x - m_ScrollRectTransform.rect.x) / m_ScrollRectTransform.rect.width;

                if(l_Percentage <= m_ClickPercentage)
                {
                    // Even on the first or last page, where the Go call does nothing, this
                    // restarts easing toward the stored target.
                    m_HasBeenClicked = true;
                    m_StartReposition = true;
                    GoToPrevious();
                }
                else if(l_Percentage >= (1 - m_ClickPercentage))
                {
                    m_HasBeenClicked = true;
                    m_StartReposition = true;
                    GoToNext();
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData i_EventData)
    {
        // More than 2 pixels of travel cancels any snap in progress, so the easing does not fight
        // the drag.
        if (m_EnableAutoCenter && ((i_EventData.pressPosition - i_EventData.position).magnitude > 2))
        {
            m_StartReposition = false;
            m_HasBeenClicked = false;
        }
    }

    public void OnEndDrag(PointerEventData i_EventData)
    {
        if (m_EnableAutoCenter && !m_HasBeenClicked)
        {
            // Positive x velocity moves the content toward earlier pages, so flooring picks the
            // page at or before the current position. At 1.4, a rightward flick lands on 1, a
            // leftward one on 2, and a slow release rounds to 1.
            if (m_ScrollRect.velocity.x > m_RecenterVelocityThreshold)
            {
                Singleton<AudioManager>.Instance.Play(m_SlideSound);
                // Assigns the field directly, so this path raises no m_OnPanelChanged and leaves
                // the dots unchanged.
                m_CurrentPanel = Mathf.Clamp(Mathf.FloorToInt(CurrentApproxPanel()), 0, m_ItemCount - 1);
                SetPanelPercentage(m_CurrentPanel);
            }
            else if (m_ScrollRect.velocity.x < -m_RecenterVelocityThreshold)
            {
                Singleton<AudioManager>.Instance.Play(m_SlideSound);
                m_CurrentPanel = Mathf.Clamp(Mathf.CeilToInt(CurrentApproxPanel()), 0, m_ItemCount - 1);
                SetPanelPercentage(m_CurrentPanel);
            }
            else
            {
                m_CurrentPanel = Mathf.Clamp(Mathf.RoundToInt(CurrentApproxPanel()), 0, m_ItemCount - 1);
                SetPanelPercentage(m_CurrentPanel);
            }
            m_StartReposition = true;
        }
    }

    private float CurrentApproxPanel()
    {
        // Scales the normalized position to a page index: with 5 pages, 0.35 / 0.25 = 1.4. With
        // one page the divisor is infinite, so the result is 0.
        float l_ScrollPos = m_ScrollRect.horizontalNormalizedPosition;
        float l_GapPercentage = 1.0f / (m_ItemCount - 1.0f);
        return l_ScrollPos / l_GapPercentage;
    }

}
