using syvelin;
using syvelin.Unity;
using UnityEngine;

public class syvelinGui3dLogin : MonoBehaviour
{
	syvelinGui3dLoginController _controller = new syvelinGui3dLoginController();

	public syvelinIGui3dLoginController syvelinController { get { return _controller; } }

	/// -------------------------------------------

	void Awake()
	{
		useGUILayout = false;

		_controller.onAwake(gameObject);
		_controller.textName.onEditBeginCallback += syvelin_OnEditBegin;
		_controller.textName.onEditCancelCallback += syvelin_OnEditCancel;
		_controller.textName.onEditEndCallback += syvelin_OnEditEnd;
#if true
		_controller.textHost.onEditBeginCallback += syvelin_OnEditBegin;
		_controller.textHost.onEditCancelCallback += syvelin_OnEditCancel;
		_controller.textHost.onEditEndCallback += syvelin_OnEditEnd;
		_controller.textUser.onEditBeginCallback += syvelin_OnEditBegin;
		_controller.textUser.onEditCancelCallback += syvelin_OnEditCancel;
		_controller.textUser.onEditEndCallback += syvelin_OnEditEnd;
		_controller.textPassword.onEditBeginCallback += syvelin_OnEditBegin;
		_controller.textPassword.onEditCancelCallback += syvelin_OnEditCancel;
		_controller.textPassword.onEditEndCallback += syvelin_OnEditEnd;
#endif
		_controller.btnCancel.onDownCallback += syvelin_OnCancelDown;
		_controller.btnCancel.onUpCallback += syvelin_OnCancelUp;
		_controller.btnCancel.onClickedCallback += syvelin_OnCancelClicked;

		_controller.btnOk.onDownCallback += syvelin_OnOkDown;
		_controller.btnOk.onUpCallback += syvelin_OnOkUp;
		_controller.btnOk.onClickedCallback += syvelin_OnOkClicked;

		_controller.btnPrev.onUpCallback += syvelin_OnNextPrevUp;
		_controller.btnPrev.onDownCallback += syvelin_OnNextPrevDown;

		_controller.btnNext.onUpCallback += syvelin_OnNextPrevUp;
		_controller.btnNext.onDownCallback += syvelin_OnNextPrevDown;
	}
	public void OnDestroy() { _controller.onDestroy(); }
	void Start() { }
	void Update() { }

	void OnEnable()
	{
		_controller.btnCancel.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_controller.btnOk.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_controller.btnPrev.item.mesh.color = syvelinGui3dSystem.backgroundColor;
		_controller.btnNext.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}
	void OnDisable() { }

	//-------------

	void syvelin_OnEditBegin(syvelinIGui3dTextController oText)
	{
		oText.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}
	void syvelin_OnEditCancel(syvelinIGui3dTextController oText)
	{
		oText.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}
	void syvelin_OnEditEnd(syvelinIGui3dTextController oText)
	{
		oText.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}

	/// -----------
	void syvelin_OnOkDown(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}
	void syvelin_OnOkUp(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}
	void syvelin_OnOkClicked(syvelinIGui3dButtonController oBtn)
	{
	}
	/// -----------
	void syvelin_OnCancelDown(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}
	void syvelin_OnCancelUp(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}
	void syvelin_OnCancelClicked(syvelinIGui3dButtonController oBtn)
	{
	}
	/// -----------
	void syvelin_OnNextPrevDown(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.selectionColor;
	}
	void syvelin_OnNextPrevUp(syvelinIGui3dButtonController oBtn)
	{
		oBtn.item.mesh.color = syvelinGui3dSystem.backgroundColor;
	}
}
