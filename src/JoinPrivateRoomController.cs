/*
 * Singleton popup that shows which private room is being joined and holds the room id and password
 * input that JoinPrivateRoom reads on submit.
 */
using UnityEngine;
using ElraTor;

public class JoinPrivateRoomController : Singleton<JoinPrivateRoomController>, IPopUpMsg
{
    public tk2dTextMesh roomName;
    public tk2dUITextInput password;
    [HideInInspector]
    public string roomId;

    public void InitMessage(WindowState state, params string[] msg)
    {
        SetName(msg[0]);

    }

    /// <summary>
    /// The passed id is shown first and then replaced by the room's display name if a loaded room
    /// has that id; the id is stored only when the room list is not empty.
    /// </summary>
    private void SetName(string roomId)
    {
        if(roomName != null)
        { 
		    roomName.text = roomId;
        }

        if (Singleton<DirectoryHolder>.Instance.rooms.rooms.Count > 0)
        {
			this.roomId = roomId;
			foreach (PocketRoom r in Singleton<DirectoryHolder>.Instance.rooms.rooms)
            {
                if (r.roomId == roomId)
                {
                    roomName.text = r.roomName;
                    break;
                }
            }
        }
    }
}
