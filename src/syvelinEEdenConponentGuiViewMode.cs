// How a component shows itself on the map (the project's "viewmode" number).
public enum syvelinEEdenConponentGuiViewMode
{
    Classic,
    Modal,
    Hidden,
    KeepOpened,
    TextOnly,
    Widget
}
