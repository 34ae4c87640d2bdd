using UnityEngine;

/// <summary>
/// Plain data for one login entry; every field is public.
/// </summary>
public class syvelinLogin2ItemProperties {
	// color of this element
	public Color 		color = Color.white;
	// color of the name
	public Color 		nameColor = Color.white;
	// main texture
	public Texture2D	texture = null;
	// name of the entry
	public string		name = string.Empty;
	// host
	public string		host = string.Empty;
	// user
	public string		user = string.Empty;
	// password
	public string		password = string.Empty;
	// flag if this is a favorite
	public bool			favorite = false;
	
	public syvelinLogin2ItemProperties() {
	}
	
	/// <summary>
	/// Copies field by field; both instances then share one texture object. A null source throws.
	/// </summary>
	public syvelinLogin2ItemProperties(syvelinLogin2ItemProperties source) {
		color = source.color;
		nameColor = source.nameColor;
		texture = source.texture;
		name = source.name;
		host = source.host;
		user = source.user;
		password = source.password;
		favorite = source.favorite;
	}
}
