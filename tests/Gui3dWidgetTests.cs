/*
 * Tests the list, tab list, editable text, message box and a few lower-level pieces (the screen
 * change event, the scaled border mesh, the camera blur texture) through Player commands and
 * direct component checks. The constructor resets Player and initialises the system with the Eve
 * skin, but it runs no frame, so the first Player.Frame in a test is the toolkit's first. Helpers
 * build lists and fields with fixed sizes and update them once before a test reads geometry or
 * sends input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The toolkit's list, tab list, text field and message box, driven by the player's input
public class Gui3dWidgetTests
{
	public Gui3dWidgetTests()
	{
		Player.Reset();
		syvelinGui3dSystem.Init();
		syvelinGui3dSystem.SetSkin(syvelinGui3dSystem.ESkin.Eve);
	}

	static syvelinGui3dList CreateList(int count)
	{
		syvelinGui3dList list = syvelinGui3dSystem.Create3dList();
		syvelinIGui3dListController ctrl = list.syvelinIGui3dListController;
		ctrl.size = new Vector3(0.5f, 0.5f, 0f);
		ctrl.scrollVertical = true;
		for (int i = 0; i < count; i++)
		{
			syvelinGui3dButton btn = syvelinGui3dSystem.Create3dButton();
			btn.name = "item" + i;
			btn.syvelinController.item.size = new Vector3(0.5f, 0.4f, 0f);
			ctrl.AddGui3dItem(btn.syvelinController.item, new Vector3(0f, ctrl.driverSize.y, 0f), new Vector3(0.5f, 0.4f, 0f));
		}
		// ForceUpdate is called once, after all items are added and before the list is returned.
		ctrl.ForceUpdate();
		return list;
	}

	[Fact]
	public void TappedListItemIsSelectedUnderTheCursor()
	{
		syvelinGui3dList list = CreateList(3);
		syvelinIGui3dListController ctrl = list.syvelinIGui3dListController;
		GameObject driver = GameObject.Find("syvelinGui3dDriver");
		syvelinIGui3dItem selected = null;
		ctrl.onSelectionChangeCallback += (sender, oSelected, lost) => selected = oSelected;
		// No background exists under the driver before a selection, so after the tap the first one
		// found is the selection cursor.
		Assert.Empty(driver.GetComponentsInChildren<syvelinGui3dBackground>());

		Player.Execute("tap item1");

		Assert.Equal(1, ctrl.selectedIndex);
		Assert.Same(ctrl.children[1], selected);
		Vector3 cursor = driver.GetComponentsInChildren<syvelinGui3dBackground>()[0].transform.localPosition;
		Assert.Equal(0f, cursor.x, 3);
		// item1 is the second 0.4-high item, so the cursor is expected one item height down, at y
		// = -0.4.
		Assert.Equal(-0.4f, cursor.y, 3);
	}

	[Fact]
	public void DraggedListComesBackInsideItsRange()
	{
		syvelinGui3dList list = CreateList(3);
		Transform driver = GameObject.Find("syvelinGui3dDriver").transform;
		Camera cam = syvelinGui3dSystem.mainCamera.syvelinCamera;
		Vector3 a = cam.WorldToScreenPoint(list.syvelinIGui3dListController.children[0].bounds.center);
		// b lies two world units above the first item's centre, far beyond the 0.5-high list, so
		// the drag overshoots the scroll range.
		Vector3 b = cam.WorldToScreenPoint(list.syvelinIGui3dListController.children[0].bounds.center + new Vector3(0f, 2f, 0f));

		Player.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", a.x, a.y, b.x, b.y));
		Assert.True(driver.localPosition.y > 0.7f);
		// Thirty frames give the list time to settle back to its limit, 3 × 0.4 − 0.5 = 0.7.
		Player.Execute("frames 30");

		Assert.Equal(0.7f, driver.localPosition.y, 3);	// 3 items of 0.4 in 0.5
	}

	[Fact]
	public void TappedTabShowsItsContentAndRaisesTabChange()
	{
		syvelinIGui3dTabListController ctrl = syvelinGui3dSystem.Create3dTabList().syvelinIGui3dTabListController;
		ctrl.size = new Vector3(1f, 1f, 0f);
		ctrl.tabsList.scrollHorizontal = true;
		syvelinIGui3dItem[] contents = new syvelinIGui3dItem[2];
		for (int i = 0; i < 2; i++)
		{
			syvelinGui3dButton tab = syvelinGui3dSystem.Create3dButton();
			tab.name = "tab" + i;
			ctrl.AddGui3dItem(tab.syvelinController.item, new Vector3(0.5f, 0f, 0f), 0.8f);
			contents[i] = syvelinGui3dSystem.Create3dBackground().syvelinController.item;
			// Each tab button is paired with its own content background; Get3dItemTab later maps
			// the selected tab back to that content.
			ctrl.AddGui3dItemToTab(contents[i], tab.syvelinController.item);
		}
		ctrl.ForceUpdate();
		// Tab 0 is selected before the callback is attached, so the only change the callback sees
		// is the switch to tab 1.
		ctrl.tabsList.SelectItemByIndex(0);
		syvelinIGui3dItem shown = null, hidden = null;
		ctrl.onTabChangeCallback += (sender, selected, lost) => { shown = selected; hidden = lost; };

		Player.Execute("tap tab1");

		Assert.Same(contents[1], shown);
		Assert.Same(contents[0], hidden);
		Assert.True(contents[1].isActive);
		Assert.False(contents[0].isActive);
		Assert.Same(contents[1], ctrl.Get3dItemTab(ctrl.tabsList.selectedItem));
	}

	static syvelinIGui3dTextController CreateField(string text)
	{
		syvelinIGui3dTextController field = syvelinGui3dSystem.Create3dText().syvelinController;
		field.item.gameObject.name = "field";
		field.item.size = new Vector3(1f, 0.2f, 0f);
		field.text.editable = true;
		field.text.text = text;
		field.Update();
		return field;
	}


	[Fact]
	public void TextIsClippedAtItsContainersBottom()
	{
		syvelinIGui3dTextController field = CreateField("x");	// anchored on the left middle of 1 x 0.2

		// The bottom of a 0.2-high container lies 0.1 below its middle, hence a clip limit of
		// -0.1.
		Assert.Equal(-0.1f, field.text.gameObject.GetComponent<Renderer>().material.GetFloat("_MaxY"), 3);
	}

	[Fact]
	public void CancelledEditRestoresTheText()
	{
		syvelinIGui3dTextController field = CreateField("old");
		int cancelled = 0;
		field.onEditCancelCallback += t => cancelled++;

		Player.Execute("tap field");
		Player.Execute("type new");
		// Escape is expected to raise the cancel callback once and to bring back the text from
		// before the tap.
		Player.Execute("key escape");

		Assert.Equal(1, cancelled);
		Assert.Equal("old", field.text.text);
	}

	[Fact]
	public void ScreenChangeReachesAnItemOnceAndNotAfterItIsDestroyed()
	{
		syvelinGui3dButton button = syvelinGui3dSystem.Create3dButton();
		int changed = 0;
		button.syvelinController.item.onScreenChangedCallback += (w, h) => changed++;
		Player.Frame();	// the toolkit's first frame raises the screen change
		Assert.Equal(1, changed);

		Object.Destroy(button.gameObject);
		Player.Frame();
		// A second selection manager raises the screen change again on its first frame; the
		// destroyed button must not receive it.
		new GameObject("second", typeof(syvelinSelectionManager));	// its first frame raises it again
		Player.Frame();
		Assert.Equal(1, changed);
	}

	[Fact]
	public void ScaledBorderIsBuiltAtItsScaleInTheMiddleOfItsSize()
	{
		GameObject o = new GameObject("border");
		syvelinGui3dMeshBorder border = new syvelinGui3dMeshBorder();
		border.Init(o);
		border.size = new Vector3(2f, 1f, 0f);
		border.scale = new Vector3(0.5f, 0.5f, 1f);
		border.Update();

		Vector3[] v = o.GetComponent<MeshFilter>().mesh.vertices;
		// Scale 0.5 on a 2 x 1 size gives a 1 x 0.5 border centred on (1, -0.5): x runs from 0.5
		// to 1.5 and y from -0.25 to -0.75.
		Assert.Equal(0.5f, v.Min(p => p.x), 3);
		Assert.Equal(1.5f, v.Max(p => p.x), 3);
		Assert.Equal(-0.25f, v.Max(p => p.y), 3);
		Assert.Equal(-0.75f, v.Min(p => p.y), 3);
	}

	[Fact]
	public void DestroyedCameraBlurReleasesItsTexture()
	{
		GameObject o = new GameObject("blur_camera", typeof(Camera), typeof(syvelinGui3dCameraBlur));
		RenderTexture texture = o.GetComponent<syvelinGui3dCameraBlur>().syvelinController.texture;

		Object.Destroy(o);
		Player.Frame();
		// A destroyed Unity object converts to false, so this checks that the texture went with
		// the blur component.
		Assert.False(texture);
	}

	[Fact]
	public void MessageBoxShowsItsButtonsAndCallsBackTheTappedOne()
	{
		int pressed = -1;
		// Mask 1 | 4 picks the first and third labels, No and Yes, and leaves out Maybe; the
		// callback gets the pressed button's index.
		syvelinGui3dSystem.ShowMessageBox("Delete it?", false, 1 | 4, "No", "Maybe", "Yes", (sender, button) => pressed = button);

		string screen = Player.Execute("dump");
		Assert.Contains("text=\"Delete it?\"", screen);
		Assert.Contains("text=\"Yes\"", screen);
		Assert.DoesNotContain("Maybe", screen);
		Player.Execute("tap _buttonRight");

		Assert.Equal(2, pressed);
	}
}
