/// <summary>
/// Names the two layout directions for a chart: Horizontal and Vertical.
/// </summary>
public enum EChartOrientation { Horizontal, Vertical }
