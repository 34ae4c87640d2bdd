/*
 * Holds the GUI settings that the button components read: view mode, read-only flag and circle
 * flag. It also keeps two lookup tables, one of states keyed by integer id and one of GameObjects
 * keyed by string. Saving a state is linked to the owner through onSaveCurrentStateCallback:
 * AddState stores the given object and then notifies the callback, while AddCurrentStateAs asks
 * the callback for the object to store.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinEdenConponentGui : syvelinIEdenConponentGui
{
    //- Classes -----------------------------------------------
    public delegate object syvelinOnSaveCurrentStateCallback(int id);
    
    //- Fields ------------------------------------------------
    private syvelinOnSaveCurrentStateCallback _onSaveCurrentStateCallback;
    private bool _readOnly = false;
    private bool _enableCircle = false;

    /// <summary>
    /// Widget is the default; the button components handle only Classic, Hidden and Modal, so
    /// clicks do nothing until the mode is changed.
    /// </summary>
    private syvelinEEdenConponentGuiViewMode _viewMode = syvelinEEdenConponentGuiViewMode.Widget;
    private Dictionary<int, object> _states = new Dictionary<int, object>();
    public Dictionary<string, GameObject> _components = new Dictionary<string, GameObject>();

    //- Properties --------------------------------------------
    public syvelinOnSaveCurrentStateCallback onSaveCurrentStateCallback
    {
        get { return _onSaveCurrentStateCallback; }
        set { _onSaveCurrentStateCallback = value; }
    }
    public syvelinEEdenConponentGuiViewMode viewMode
    {
        get { return _viewMode; }
        set { _viewMode = value; }
    }
    public bool readOnly
    {
        get { return _readOnly; }
        set { _readOnly = value; }
    }
    public bool enableCircle
    {
        get { return _enableCircle; }
        set { _enableCircle = value; }
    }
    //- Methods -----------------------------------------------
    public object GetState(int id)
    {
        // A missing id returns null rather than throwing.
        if (_states.ContainsKey(id))
            return _states[id];
        
        return null;
    }
    public void AddState(int id, object oState)
    {
       
        // The state is stored before the callback runs, so the callback can already read it
        // through GetState; the callback's return value is ignored here.
        add_state(id, oState);
        
        if (_onSaveCurrentStateCallback != null)
            _onSaveCurrentStateCallback(id);
    }
    public void AddCurrentStateAs(int id)
    {
        // Without a callback nothing is stored, and a null returned by the callback is stored as
        // that id's state.
        if (_onSaveCurrentStateCallback != null)
        {
            object oState = _onSaveCurrentStateCallback(id);
            add_state(id, oState);
        }
    }
    public GameObject GetComponent(string strId)
    {
        if (_components.ContainsKey(strId))
            return _components[strId];
        return null;
    }
    public void AddComponent(string strId, GameObject component)
    {
        // Adding an existing key replaces the GameObject instead of throwing.
        if (!_components.ContainsKey(strId))
            _components.Add(strId, component);
        else _components[strId] = component;
    }

    void add_state(int id, object oState)
    {
        // Adding a state for an existing id replaces the old one.
        if (!_states.ContainsKey(id))
            _states.Add(id, oState);
        else _states[id] = oState;
    }

}
