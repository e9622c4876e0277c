// The "Lobby" scene: the match lobby that a started group or a lone player is sent to.
using UnityEngine;

public static class LobbyScene
{
    public static void Build()
    {
        SceneHelper.Create<UI.Lobby>("Lobby");
    }
}
