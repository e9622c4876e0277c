// The Start scene: starts the server stand-in once, logs the account named on the command line in,
// and goes on to the lobby (MechAngar) when the login answer has arrived.
using UnityEngine;
using Reseption;
using EntryPoint;

public static class StartScene
{
    public static void Build()
    {
        if (Server.Reception.Instance == null)
        {
            Server.Reception.Start();
        }

        if (AppEntry.Instance == null)
        {
            SceneHelper.Create<AppEntry>("AppEntry");
        }

        RcClient client = RcClient.Instance;
        if (client == null)
        {
            client = new GameObject("RcClient").AddComponent<RcClient>();
        }
        client.Connect(Program.AccountName, () => Application.LoadLevel("MechAngar"));
    }
}
