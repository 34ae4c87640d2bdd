/*
 * Styles the widget as a rounded panel with a title centred at the top. It adds one
 * non-interactive button that serves as a large readout, and places that button within the panel
 * on each presentation update.
 */
using UnityEngine;

// The climate (HVAC) panel: the temperature in the middle, shown once a temperature is known
public class syvelinGui3dClimaController : syvelinGui3dWidgetController, syvelinIGui3dClimaController
{
	private syvelinIGui3dButtonController	_temperature;

	public syvelinIGui3dButtonController temperature { get { return _temperature; } }

	public void onAwake(syvelinGui3dClima oClima)
	{
		onAwake(oClima.gameObject);
	}

	public void Update()
	{
		update_presentation();
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.backgroundColorWidget;
		_baseItem.mesh.cornerResolution = syvelinGui3dSystem.cornerResolutionWidget;
		_baseItem.mesh.cornerRadius = syvelinGui3dSystem.cornerRadiusWidget;
		_textItem.anchor = TextAnchor.UpperCenter;
		_textItem.color = syvelinGui3dSystem.fontColor;

		_temperature = create_button("_temperature");
		_temperature.item.isInteractive = false;
		_temperature.item.mesh.color = syvelinGui3dSystem.colorEmpty;
		_temperature.text.fontSize = syvelinGui3dSystem.fontSize * 2f;
		// The readout starts hidden until a caller sets its isActive.
		_temperature.item.isActive = false;
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		Vector3 size = _baseItem.size;
		// The readout takes 80% of the width and 30% of the height; with x at 10% and y at -35% it
		// is centred across and spans from 35% to 65% down the panel.
		_temperature.item.size = new Vector3(size.x * 0.8f, size.y * 0.3f, 0f);
		_temperature.item.transform.localPosition = new Vector3(size.x * 0.1f, -size.y * 0.35f, -0.02f);
		_temperature.Update();
	}
}
