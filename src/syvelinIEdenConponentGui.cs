/// <summary>
/// View mode, read-only and circle flags, and graphic states stored by id.
/// </summary>
public interface syvelinIEdenConponentGui
{
    syvelinEEdenConponentGuiViewMode viewMode { get; set; }
    bool readOnly { get; set; }
    bool enableCircle { get; set; }
    void AddState(int id, object oState);
    void AddCurrentStateAs(int id);
}
