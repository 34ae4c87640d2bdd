/// <summary>
/// Lists three title bar modes: Normal, Back and Edit.
/// </summary>
public enum ELogin2TitelBarMode { Normal, Back, Edit }
