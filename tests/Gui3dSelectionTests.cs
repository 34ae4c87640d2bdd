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
		Vector3 p = syvelinGui3dSystem.mainCamera.syvelinCamera.WorldToScreenPoint(item.transform.TransformPoint(new Vector3(item.size.x * u, -item.size.y * v, 0f)));
		return p.x.ToString(CultureInfo.InvariantCulture) + " " + p.y.ToString(CultureInfo.InvariantCulture);
	}
	static syvelinIGui3dItem Button(string log, Action<string> add)
	{
		syvelinIGui3dItem item = syvelinGui3dSystem.Create3dButton().syvelinController.item;
		item.size = new Vector3(0.5f, 0.2f, 0f);
		item.selectionCallbacks.onDownCallback += d => add(log + "down ");
		item.selectionCallbacks.onUpCallback += d => add(log + "up ");
		item.selectionCallbacks.onClickedCallback += d => add(log + "clicked ");
		item.selectionCallbacks.onLostClickCallback += d => add(log + "lost ");
		return item;
	}

	[Fact]
	public void TapOnAButtonRaisesDownUpClicked()
	{
		string log = "";
		syvelinIGui3dItem item = Button("", s => log += s);
		item.transform.position = new Vector3(-0.25f, 0.1f, syvelinGui3dSystem.mainCamera.transform.position.z + 1f);

		Player.Execute("tap " + At(item, 0.5f, 0.5f));
		Assert.Equal("down up clicked ", log);

		log = "";	// pressed on it, released off it
		Player.Execute("drag " + At(item, 0.5f, 0.5f) + " " + At(item, 2f, 0.5f));
		Assert.Equal("down up lost ", log);
	}

	[Fact]
	public void DragOnAListScrollsItAndDoesNotClick()
	{
		syvelinGui3dList list = syvelinGui3dSystem.Create3dList();
		syvelinIGui3dListController ctrl = list.syvelinIGui3dListController;
		ctrl.size = new Vector3(0.5f, 0.5f, 0f);
		ctrl.scrollVertical = true;
		list.transform.position = new Vector3(-0.25f, 0.25f, syvelinGui3dSystem.mainCamera.transform.position.z + 2f);
		string log = "";
		for (int i = 0; i < 6; i++)
		{
			syvelinIGui3dItem b = Button(i + ":", s => log += s);
			b.selectionCallbacks.lostClickIfDragged = true;
			ctrl.AddGui3dItem(b, new Vector3(0f, -0.2f * i, -0.1f), b.size);
		}
		ctrl.ForceUpdate();
		syvelinIGui3dItem first = ctrl.children[0];
		Vector3 start = first.transform.position;

		Player.Execute("drag " + At(first, 0.5f, 0.5f) + " " + At(first, 0.5f, -1f));
		Assert.True(first.transform.position.y > start.y + 0.1f);
		Assert.Equal("0:down 0:up 0:lost ", log);
		Assert.Equal(-1, ctrl.selectedIndex);

		log = "";
		Player.Execute("tap " + At(ctrl.children[2], 0.5f, 0.5f));
		Assert.Equal("2:down 2:up 2:clicked ", log);
		Assert.Equal(2, ctrl.selectedIndex);
	}
}
