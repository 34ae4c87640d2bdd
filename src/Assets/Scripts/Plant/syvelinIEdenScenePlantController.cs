/*
 * Plant scene controller contract: callbacks around a build and a logout, a build started from a
 * client with a database path and a user, frames dispatched in one by one, and values refreshed on
 * demand.
 */
using System;

// The callback types are the ones declared in syvelinEdenScenePlantController.
public interface syvelinIEdenScenePlantController
{
    syvelinEdenScenePlantController.PtrOnStartBuildCallback onStartBuildCallback { get; set; }
    syvelinEdenScenePlantController.PtrOnEndBuildCallback   onEndBuildCallback   { get; set; }
    syvelinEdenScenePlantController.PtrOnLogoutCallback     onLogoutCallback     { get; set; }

    void StartBuild(syvelinIEdenClientController client, String strDbPath, String strUser);
    void DispatchData(syvelin.Eden.IFrame iFrame);
    void RefreshValues();
}
