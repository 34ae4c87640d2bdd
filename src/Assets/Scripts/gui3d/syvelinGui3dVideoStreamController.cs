using System.Collections;
using UnityEngine;

// A camera's picture over HTTP: the url is polled and each answer (a JPEG or PNG snapshot) is the next frame.
// Until the first frame the item shows the progress (onFirstFrameCallback, 1 on the first frame);
// the frames are drawn by an image in front of it.
public class syvelinGui3dVideoStreamController : syvelinGui3dWidgetController, syvelinIGui3dVideoStreamController
{
	const float								c_pollTime = 1f;

	private MonoBehaviour					_behaviour;
	private syvelinIGui3dButtonController	_image;
	private Texture2D						_frame;
	private Coroutine						_stream;
	private WWW								_www;		// the snapshot download in progress

	public string url { get; set; }
	public string format { get; set; }	// as the gateway names it; a frame is decoded from its own content
	public syvelinVideoStreamOnFirstFrameCallback onFirstFrameCallback { get; set; }

	public void onAwake(syvelinGui3dVideoStream oStream)
	{
		_behaviour = oStream;
		onAwake(oStream.gameObject);
	}

	public void Start()
	{
		if (_stream != null) { _behaviour.StopCoroutine(_stream); }
		if (_www != null) { _www.Dispose(); _www = null; }
		// Restarting stops the previous poll and its pending download first; an empty url leaves
		// nothing running.
		_stream = string.IsNullOrEmpty(url) ? null : _behaviour.StartCoroutine(co_stream(url));
	}

	protected override void onAwakeWidget(GameObject oObj)
	{
		_baseItem.mesh.color = syvelinGui3dSystem.defaultItemBackgroundColor;
		_textItem.anchor = TextAnchor.MiddleCenter;
		_frame = new Texture2D(2, 2);
		_image = create_button("_image");
		_image.item.isInteractive = false;
		_image.item.mesh.color = Color.white;
		_image.item.mesh.isTrasparent = true;
	}

	public override void onDestroy()
	{
		if (_www != null) { _www.Dispose(); _www = null; }
		base.onDestroy();
	}

	protected override void update_presentation()
	{
		base.update_presentation();
		_image.item.size = _baseItem.size;
	}

	IEnumerator co_stream(string strUrl)
	{
		bool bFirst = true;
		while (_baseItem.isActiveInHierarchy)
		{
			WWW www = _www = new WWW(strUrl);
			while (!www.isDone)
			{
				// Download progress maps to 0..0.9, so only a decoded first frame reports 1: half
				// done reports 0.45.
				if (bFirst && onFirstFrameCallback != null) { onFirstFrameCallback(this, www.progress * 0.9f); }
				yield return null;
			}
			// LoadImage fails on data that is not PNG or JPEG; the one texture is reused for every
			// frame.
			if (string.IsNullOrEmpty(www.error) && _frame.LoadImage(www.bytes))
			{
				_image.item.mesh.texture = _frame;
				_image.item.mesh.isTrasparent = false;
				if (bFirst)
				{
					bFirst = false;
					if (onFirstFrameCallback != null) { onFirstFrameCallback(this, 1f); }
				}
			}
			else if (bFirst)
			{
				// Errors show only before the first frame; later failures keep the last picture.
				_textItem.text = string.IsNullOrEmpty(www.error) ? "No picture" : www.error;
				_textItem.Update();
			}
			www.Dispose();
			_www = null;
			// The wait starts after each answer, so frames come at most once per second.
			yield return new WaitForSeconds(c_pollTime);
		}
		_stream = null;
	}
}
