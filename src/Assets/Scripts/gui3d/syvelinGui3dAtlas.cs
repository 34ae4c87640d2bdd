/*
 * Looks up UV rectangles of equal-sized icons in a grid texture by name: the constructor sets the
 * per-icon step and icons per row, RegisterName stores one cell, and Get reads it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dAtlas {
	
	// texture
	private Texture2D				_texture;
	// how many icons are in the row
	private int						_iconsRowCount = 0;
	// stride
	private Vector2					_iconStep = Vector2.zero;
	// map between names and uv coords
	private Dictionary<string,Vector4>	_mapAtlas = new Dictionary<string,Vector4>();

	#region GETTERS
	
	public Texture2D texture { get { return _texture; } }
	
	#endregion
	
	public syvelinGui3dAtlas(Texture2D texture, Vector2 iconPixelSize) {
		_texture	= texture;
		_iconStep	= new Vector2(iconPixelSize.x/_texture.width, iconPixelSize.y/_texture.height);
		_iconsRowCount = _texture.width/(int)iconPixelSize.x;
		_mapAtlas.Clear();
	}
	
	public void RegisterName(string strName, int iconID) {
		// x,y hold the size and z,w the offset; a 512px texture with 64px icons gives 8 per row
		// and step 0.125, so icon 10 gets z=0.25, w=0.75, with rows counted from the top.
		Vector4 uv = new Vector4(	_iconStep.x, 
									_iconStep.y, 
									_iconStep.x*(iconID%_iconsRowCount), 
									1 - _iconStep.y*((iconID/_iconsRowCount) +1));
		
		if (_mapAtlas.ContainsKey(strName))
			_mapAtlas[strName] = uv;
		else
			_mapAtlas.Add(strName,uv);
	}
	
	public Vector4 Get(string strName) {
		if (_mapAtlas.ContainsKey(strName))
			return _mapAtlas[strName];
		
		return Vector4.zero;
	}
	
}
