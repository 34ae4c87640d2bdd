/// <summary>
/// Lists four chart kinds: Column, AreaLine, Line and MixedLine.
/// </summary>
public enum EChartType { Column, AreaLine, Line, MixedLine }
