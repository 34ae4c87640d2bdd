using UnityEngine;

// The part of an object that the selection manager talks to
public class syvelinSelectable : MonoBehaviour
{
	public delegate void syvelinOnSelection(syvelinSelectionManager.SelectionData oData);
	public delegate void syvelinOnChildrenNotify(syvelinSelectionManager.SelectionData oData);

	public syvelinOnSelection onSelectionCallBack;        // the events of this object
	public syvelinOnChildrenNotify onChildrenNotify;      // the events of its children that notify their parents
	public bool parentNotify;                             // pass this object's events up to its parents
}
