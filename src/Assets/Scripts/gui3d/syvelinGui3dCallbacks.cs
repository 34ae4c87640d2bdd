/*
 * Declares the delegate types that the syvelinGui3d items, meshes and widgets use for their
 * callbacks, grouped by who raises them. The file holds only signatures and no code.
 */
using UnityEngine;

// Shared callbacks of the syvelinGui3d toolkit

// item
public delegate void syvelinOnScreenChangedCallback(float w, float h);
/// <summary>
/// Receives both sizes, so a handler can compare the new size with the previous one.
/// </summary>
public delegate void syvelinOnSizeChangedCallback(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize);
/// <summary>
/// Carries only the previous layer; a handler reads the new one from the object.
/// </summary>
public delegate void syvelinOnLayerChangedCallback(GameObject oObj, int previousLayer);
public delegate void syvelinOnObjectCallback(syvelinIGui3dItem oObj);
/// <summary>
/// Same signature as the delegate declared inside syvelinGestureCallbacks, but a distinct type.
/// </summary>
public delegate void syvelinOnGestureCallback(syvelinGestureCallbacks sender, syvelinGestureCallbacks.EGesture eGesture);
public delegate void syvelinModalRegionFocusCallback();

// meshes
public delegate void syvelinGui3dMeshOnGraphicStateSavedCallback(syvelinIGui3dMesh sender, int state);
public delegate void syvelinGui3dMeshTextOnGraphicStateSavedCallback(syvelinIGui3dMeshText sender, int state);

// widgets
public delegate void syvelinButtonOnClickedCallback(syvelinIGui3dButtonController oBtn);
public delegate void syvelinButtonOnDownCallback(syvelinIGui3dButtonController oBtn);
public delegate void syvelinButtonOnUpCallback(syvelinIGui3dButtonController oBtn);
public delegate void syvelinMessageBoxOnButtonCallback(syvelinIGui3dMessageBoxController sender, int button);
public delegate void syvelinButtonsBoxSelectCallback(syvelinIGui3dButtonController oBtn, int id);
/// <summary>
/// Receives the newly selected item and the one that lost the selection. The list controller passes
/// null as lost when nothing was selected before or when the same child is selected again.
/// </summary>
public delegate void syvelinGui3dListOnSelectionChangeCallback(syvelinIGui3dListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost);
/// <summary>
/// The tab list passes the contents of the selected and lost tabs, each of which is null when that
/// tab has no content.
/// </summary>
public delegate void syvelinGui3dTabListOnTabChangeCallback(syvelinIGui3dTabListController sender, syvelinIGui3dItem selected, syvelinIGui3dItem lost);
public delegate void syvelinSliderOnChangedCallback(float value);
/// <summary>
/// Turns a slider value into a string.
/// </summary>
public delegate string syvelinSliderFormatInfoCallback(float value);
public delegate void syvelinDimmerOnIntensityChangedEndCallback(float value);
/// <summary>
/// Takes a byte, where the dimmer and slider callbacks take floats.
/// </summary>
public delegate void syvelinDimmerSwitchOnChangedCallback(byte value);
public delegate void syvelinTunerWeekOnModeChangeCallback(int state);
/// <summary>
/// Passes the sender together with a float progress value.
/// </summary>
public delegate void syvelinVideoStreamOnFirstFrameCallback(syvelinIGui3dVideoStreamController sender, float progress);
public delegate void syvelinLogin2ItemOnLoginCallback(syvelinIGui3dLogin2ItemController oItem);
