namespace AnimationOrTween
{
    /// <summary>
    /// The True and False variants fire on one edge only, while OnHover, OnPress, OnActivate and
    /// OnSelect react to both states.
    /// </summary>
    public enum Trigger
    {
        OnClick, // mouse down + up
        OnHover, // mouse hover
        OnPress, // mouse down / up state
        OnHoverTrue, // mouse is hovering
        OnHoverFalse, // mouse is not hovering
        OnPressTrue, // mouse / touch down
        OnPressFalse, // mouse / touch up
        OnActivate, // toggled 'active' state (similar to OnClick, but doesn't use collider, and can be triggered externally)
        OnActivateTrue, // toggled 'active' state to true
        OnActivateFalse, // toggled 'active' state to false
        OnDoubleClick, // Fires when the collider receives a double-click event
        OnSelect, // Fires when the collider receives a 'OnSelect(true)' event
        OnSelectTrue, // Fires when the collider receives a 'OnSelect(true)' event
        OnSelectFalse, // Fires when the collider receives a 'OnSelect(false)' event
    }

    /// <summary>
    /// By default animations will be played in forward, but if you prefer, you can change it to be played in reverse, or alternating states.
    /// When set to Toggle, calling Play() will automatically alternate between states unless a direction was explicitly specified.
    /// </summary>

    public enum Direction
    {
        /// <summary>
        /// The values are signs, so multiplying by the direction flips playback; Toggle is zero and
        /// does not say which way to go.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// When an animation finishes playing, you can have it automatically disable certain game objects, or enable others.
    /// </summary>

    public enum DisableCondition
    {
        /// <summary>
        /// Matches the Direction sign, so a finished direction can be compared with this value
        /// directly.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }

    /// <summary>
    /// When an animation starts playing, you can have it automatically disable certain game objects, or enable others.
    /// </summary>

    public enum EnableCondition
    {
        /// <summary>
        /// Zero is the default, so an unset field does nothing.
        /// </summary>
        DoNothing = 0,
        EnableThenPlay = 1,
    }
}
