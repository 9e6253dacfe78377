// Stand-in for Photon PUN (PhotonNetwork): the room this game sits in, kept in this process; no
// server is reached.
public sealed class Room
{
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public static class PhotonNetwork
{
    public static Room room { get; private set; }

    /// <summary>Joins a new room, visible in the lobby and open.</summary>
    public static bool CreateRoom(string roomName)
    {
        room = new Room();
        return true;
    }
}
