/// <summary>
/// The two directions a bar graph can take: horizontal or vertical.
/// </summary>
public enum EBarGraphOrientation { Horizontal, Vertical }
