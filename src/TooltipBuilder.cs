/*
 * Builds tooltip objects through a fluent API: each setter stores one setting and returns the same
 * builder, so calls can be chained in any order. Only Build reads the stored state. It picks a
 * prefab from the style, instantiates it under the parent and passes the stored text, timeout,
 * anchor and callbacks to the new TooltipController.
 */
using System;
using UnityEngine;

internal class TooltipBuilder
{
    private TooltipController.Style m_style;
    private TooltipDefinitions m_tooltipDefinitions;
    private RectTransform m_parent;
    private string m_locTag;
    private float m_timeout;
    private TooltipController.ShouldDelegate m_shouldShow;
    private TooltipController.ShouldDelegate m_shouldHide;
    private Action m_onClick;
    /// <summary>
    /// Unset fields keep their defaults, so Build passes a null text, a zero timeout and
    /// BottomLeft, the enum's first member, unless the setters were called.
    /// </summary>
    private Anchor m_anchor;

    public enum Anchor
    {
        BottomLeft,
        TopLeft,
        Centre
    }

    public TooltipBuilder( TooltipDefinitions tooltipDefinitions )
    {
        m_tooltipDefinitions = tooltipDefinitions;
    }

    public TooltipBuilder Parent( RectTransform parent )
    {
        m_parent = parent;
        return this;
    }

    public TooltipBuilder Style( TooltipController.Style style )
    {
        m_style = style;
        return this;
    }

    public TooltipBuilder SetAnchor( Anchor anchor )
    {
        m_anchor = anchor;
        return this;
    }

    public TooltipBuilder Text( string locTag )
    {
        m_locTag = locTag;
        return this;
    }

    public TooltipBuilder Timeout( float timeout )
    {
        m_timeout = timeout;
        return this;
    }

    public TooltipBuilder ShouldShow( TooltipController.ShouldDelegate shouldShow )
    {
        m_shouldShow = shouldShow;
        return this;
    }

    public TooltipBuilder ShouldHide( TooltipController.ShouldDelegate shouldHide )
    {
        m_shouldHide = shouldHide;
        return this;
    }

    public TooltipBuilder OnClick( Action action )
    {
        m_onClick = action;
        return this;
    }

    public TooltipController Build()
    {
        // Stays null when the style matches none of the three cases.
        GameObject tooltipPrefab = null;
        switch ( m_style )
        {
            case TooltipController.Style.SingleLine:
                tooltipPrefab = m_tooltipDefinitions.m_singleLinePrefab;
                break;
            case TooltipController.Style.MultiLine:
                tooltipPrefab = m_tooltipDefinitions.m_multiLinePrefab;
                break;
            case TooltipController.Style.LargeMultiLine:
                tooltipPrefab = m_tooltipDefinitions.m_largeMultiLinePrefab;
                break;
        }

        // The instance becomes a child of m_parent; with no parent set it is created at the scene
        // root.
        GameObject go = GameObject.Instantiate( tooltipPrefab, m_parent );
        if ( go )
        {
            TooltipController newTooltip = go.GetComponent<TooltipController>();
            // Without a TooltipController on the instance, nothing is configured and Build returns
            // null.
            if ( newTooltip )
            {
                // Init gets the text and timeout before the anchor is applied and the three
                // delegates are copied over.
                newTooltip.Init( m_locTag, m_timeout );
                newTooltip.SetAnchorAndLayout( m_anchor );
                newTooltip.m_shouldHide = m_shouldHide;
                newTooltip.m_shouldShow = m_shouldShow;
                newTooltip.m_onClick = m_onClick;
            }

            return newTooltip;
        }

        return null;
    }
}
