namespace MMO.Client.Unity
{
    /// <summary>
    /// An object of the match's world as the server knows it; the local player's is NetGame.Avatar.
    /// </summary>
    public class Item
    {
        public int Team { get; set; }
    }
}
