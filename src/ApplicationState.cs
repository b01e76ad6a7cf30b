/// <summary>The scene the application is in.</summary>
public enum ApplicationState
{
    StartGame,
    Lobby,
    Room
}
