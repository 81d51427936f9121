using System;

/// <summary>	
/// Event handler for render state events
/// </summary>
/// <param name="state">The state.</param>
/// <param name="zWrite">if set to <c>true</c> [z write].</param>
public delegate void HighlightingEventHandler(Boolean state, Boolean zWrite);
