/*
 * Owns a syvelinGui3dMeshBarGraph, parented under the widget and set a little in front of its
 * transparent base. Setting min, max or value turns the value into a fraction of the range and
 * passes it to the mesh at once. A size change rebuilds the mesh with its current bar count, mode
 * and orientation, then shows the value again. The mesh follows the widget's layer through the
 * layer-changed callback.
 */
using UnityEngine;

// A bar graph: the value between min and max lights the bars of its mesh
public class syvelinGui3dBarGraphController : syvelinGui3dWidgetController, syvelinIGui3dBarGraphController
{
	private syvelinGui3dMeshBarGraph	_meshBarGraph;
	private float						_min = 0f;
	private float						_max = 1f;
	private float						_value = 0f;

	public syvelinIGui3dMeshBarGraph meshBarGraph { get { return _meshBarGraph; } }
	public float min { get { return _min; } set { _min = value; show_value(); } }
	public float max { get { return _max; } set { _max = value; show_value(); } }
	public float value { get { return _value; } set { _value = value; show_value(); } }

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.isTrasparent = true;
		_meshBarGraph = new syvelinGui3dMeshBarGraph();
		_meshBarGraph.Init();
		_meshBarGraph.gameObject.transform.parent = oObj.transform;
		_meshBarGraph.gameObject.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		_meshBarGraph.gameObject.layer = oObj.layer;
		// Without this the mesh would stay on its old layer and drop out of a camera that culls to
		// the new one only.
		_baseItem.onLayerChangedCallback += delegate(GameObject o, int previousLayer) { _meshBarGraph.gameObject.layer = o.layer; };
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		// The mesh is rebuilt only when the size differs, and its colours are reset on the
		// rebuild, so the value is shown again after it.
		if (_meshBarGraph.size != _baseItem.size)
		{
			_meshBarGraph.size = _baseItem.size;
			_meshBarGraph.Rebuild(_meshBarGraph.barsCount, _meshBarGraph.eMode, _meshBarGraph.eOrientation);
			_meshBarGraph.SetDefaultColors();
			_meshBarGraph.Update();
			show_value();
		}
	}

	void show_value()
	{
		// Example: min 10, max 20 and value 15 give 0.5, while a value of 25 passes through as
		// 1.5. When max is not above min the position is 0, which keeps the division from dividing
		// by zero.
		_meshBarGraph.SetPosition((_max > _min) ? (_value - _min) / (_max - _min) : 0f);
	}
}
