/*
 * Plain holder pairing a text with its color, starting empty and clear.
 */
using UnityEngine;

public class syvelinGui3dMeshTextGraphicState {
	public Color	color = Color.clear;
	public string	text	= string.Empty;
}
