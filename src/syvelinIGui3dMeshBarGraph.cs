/// <summary>
/// Bar graph mesh, rebuilt from a bar count; the visual defaults to Square and the orientation to
/// Horizontal.
/// </summary>
public interface syvelinIGui3dMeshBarGraph
{
	EBarGraphOrientation eOrientation { get; }

	void Rebuild(int nBars, EBarGraphVisual eMode = EBarGraphVisual.Square, EBarGraphOrientation eOrientation = EBarGraphOrientation.Horizontal);
	void SetDefaultColors();
	void Update();
}
