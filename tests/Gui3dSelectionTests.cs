/*
 * Tests that pointer input replayed through Player reaches the right 3D button and raises its
 * selection callbacks in order. Each test resets Player, initialises the GUI system with the Eve
 * skin and runs one frame before building items. Dispose resets Player again so no objects carry
 * over. At turns a fraction of an item's size into a screen point for Player commands.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// The selection manager: the player's pointer through syvelinGui3dSystem's widgets
public class Gui3dSelectionTests : IDisposable
{
	public Gui3dSelectionTests()
	{
		Player.Reset();
		syvelinGui3dSystem.Init();
		syvelinGui3dSystem.SetSkin(syvelinGui3dSystem.ESkin.Eve);
		Player.Frame();
	}
	public void Dispose() { Player.Reset(); }

	// the screen point at (u, v) of the item, from its top left corner
	static string At(syvelinIGui3dItem item, float u, float v)
	{
		// Local x grows to the right and local y goes negative downwards, so (0.5, 0.5) on a 0.5 x
		// 0.2 item is the local point (0.25, -0.1), its centre.
		Vector3 p = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(item.transform.TransformPoint(new Vector3(item.size.x * u, -item.size.y * v, 0f)));
		// The invariant culture keeps a dot as the decimal mark, so the command text reads the
		// same under any current culture.
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TapOnAButtonRaisesDownUpClicked()
	{
		string log = "";
		syvelinIGui3dItem item = syvelinGui3dSystem.Create3dButton().syvelinController.item;
		item.size = new Vector3(0.5f, 0.2f, 0f);
		item.selectionCallbacks.onDownCallback += d => log += "down ";
		item.selectionCallbacks.onUpCallback += d => log += "up ";
		item.selectionCallbacks.onClickedCallback += d => log += "clicked ";
		item.selectionCallbacks.onLostClickCallback += d => log += "lost ";
		item.transform.position = new Vector3(-0.25f, 0.1f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);

		Player.Execute("tap " + At(item, 0.5f, 0.5f));
		Assert.Equal("down up clicked ", log);

		log = "";	// pressed on it, released off it
		// u = 2 ends a whole item width past the left edge, outside the button, so the release is
		// expected to report lost instead of clicked.
		Player.Execute("drag " + At(item, 0.5f, 0.5f) + " " + At(item, 2f, 0.5f));
		Assert.Equal("down up lost ", log);
	}

	[Fact]
	public void TapGoesToTheNearestOfTwoOverlappingButtons()
	{
		string log = "";
		float z = syvelinGui3dSystem.mainCamera.transform.position.z;
		syvelinIGui3dItem far = syvelinGui3dSystem.Create3dButton().syvelinController.item;
		syvelinIGui3dItem near = syvelinGui3dSystem.Create3dButton().syvelinController.item;
		foreach (syvelinIGui3dItem item in new[] { far, near })
		{
			item.size = new Vector3(0.5f, 0.2f, 0f);
			item.selectionCallbacks.onClickedCallback += d => log += (item == near ? "near " : "far ");
		}
		// Both buttons share x and y, so one tap point hits both; only their distance from the
		// camera differs.
		far.transform.position = new Vector3(-0.25f, 0.1f, z + 2f);
		near.transform.position = new Vector3(-0.25f, 0.1f, z + 1f);

		Player.Execute("tap " + At(near, 0.5f, 0.5f));
		Assert.Equal("near ", log);
	}
}
