/// <summary>
/// Four visual styles for a bar graph: three square kinds, one circle.
/// </summary>
public enum EBarGraphVisual { Square, SquareIncrease, SquareDecrease, Circle }
