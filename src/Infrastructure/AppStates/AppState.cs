/*
 * Lists the app-wide states, including the cutscene state that the comic scene enters.
 */
namespace _Project.Develop.Runtime.Infrastructure.AppStates
{
    public enum AppState
    {
        Loading,
        MainMenu,
        Gameplay,
        Paused,
        Dead,
        Cutscene
    }
}
